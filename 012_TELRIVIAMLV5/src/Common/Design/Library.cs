/*
 * Static helpers for label layout design, in three groups. The first converts units between
 * printer dots, millimetres, inches, pixels and points, and maps rotations, dash styles and
 * alignments for drawing. The second rewrites a layout moved to another printer, resolution or
 * font technology. ConvertLayoutParameter and ConvertPrinterDriverLayoutParameter adjust sheet and
 * print-detail settings, then call ConvertDesignObjects once for the front object list and once
 * for the back, sharing one log list filled with messages fetched through GetString.
 * ConvertTelriviaToColorLayout and ConvertColorToTelriviaLayout wrap those passes with
 * device-specific steps and end with ConvertMultipleSizeRecalc and SetMultipleSheetSize. The third
 * renders canvas images, checks the barcode DLL beside the assembly, pregenerates fixed-data
 * commands and removes variables together with their related variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Printing;
using System.Linq;

using TELRIVIA.MLV5.Win32APIs;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Error.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;
using System.Windows.Documents;
using System.Reflection;
using Fonts = TELRIVIA.MLV5.Common.Printer.Fonts;
using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;
using WindowsFontSettings = TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

namespace TELRIVIA.MLV5.Common.Design {
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
	/// <summary>
	/// Holds no instance state: every member shown is static, so the methods can be called in any
	/// order. Apart from the conversions' log lists, the only shared data are the readonly arrays
	/// and constants below.
	/// </summary>
	public class Library {

		#region 定数

		/// <summary>
		/// File versions CheckCreateSymbolObject accepts for the 32-bit barcode DLL. The check is
		/// an exact string match against FileVersionInfo.FileVersion, so the same version written
		/// another way is rejected.
		/// </summary>
		public static readonly string[] ValidBCD32Version = { "6.2.2.0" };

		/// <summary>
		/// Accepted versions for the 64-bit DLL, checked the same way when the process runs as
		/// 64-bit.
		/// </summary>
		public static readonly string[] ValidBCD64Version = { "6.2.2.0" };

		/// <summary>
		/// Millimetres per inch. Every inch, pixel and point conversion here goes through it, and
		/// all densities are in dots per millimetre (dpm).
		/// </summary>
		private const double MmPerInch = 25.4;

		/// <summary>
		/// Model names for which IsUserStartBlockWarningModel returns true. Enumerable.Contains
		/// matches them exactly and case-sensitively against Device.Model.
		/// </summary>
		public static readonly string[] UserStartBlockWarningPrinter = { "CL4NX-J 08", "CL4NX-J 12", "CL4NX-J 24" };

		/// <summary>
		/// Model name compared with string.Equals in IsSpeedWarningModel and used as a switch label
		/// in GetSpeedWarningPrinterName; it must be const to serve as a case label.
		/// </summary>
		private const string SpeedWarningCL4NX_203dpi = "CL4NX(203dpi)";

		private const string SpeedWarningCL4NX_305dpi = "CL4NX(305dpi)";

		#endregion

		#region public static string ToDotString(int nDot)

		/// <summary>
		/// Formats the whole dot count with the current culture; an int has no fraction, so no
		/// rounding happens.
		/// </summary>
		public static string ToDotString(int nDot) {
			return nDot.ToString();
		}

		#endregion

		#region public static string ToMmString(double nMm)

		/// <summary>
		/// F4 always prints four decimals and rounds the fifth, so 1.23456 becomes 1.2346. The
		/// decimal separator follows the current culture.
		/// </summary>
		public static string ToMmString(double nMm) {
			return nMm.ToString("F4");
		}

		#endregion

		#region public static string ToInchString(double nInch)

		public static string ToInchString(double nInch) {
			return nInch.ToString("F4");
		}

		#endregion

		#region public static double DotToMm(double nDensity, int nDot)

		/// <summary>
		/// Millimetres are dots divided by dots per millimetre: 80 dots at 8 dpm gives 10.0 mm.
		/// </summary>
		public static double DotToMm(double nDensity, int nDot) {

			double nMm = 0.0;
			try {
				nMm = nDot / nDensity;
			}
			catch (DivideByZeroException) {
			}

			return nMm;
		}

		#endregion

		#region public static decimal DotToMm(double nDensity, decimal nDot)

		/// <summary>
		/// Decimal division by zero throws DivideByZeroException, which is caught, so a zero
		/// density returns 0 here.
		/// </summary>
		public static decimal DotToMm(double nDensity, decimal nDot) {

			decimal nMm = default(decimal);
			try {
				nMm = nDot / (decimal)nDensity;
			}
			catch (DivideByZeroException) {
			}

			return nMm;
		}

		#endregion

		#region public static double DotToInch(double nDensity, int nDot)

		/// <summary>
		/// Divides by dots per inch (density × 25.4): 406 dots at 8 dpm is 406 / 203.2 ≈ 1.998 in.
		/// </summary>
		public static double DotToInch(double nDensity, int nDot) {

			double nInch = 0.0;
			try {
				nInch = nDot / (nDensity * MmPerInch);
			}
			catch (DivideByZeroException) {
			}

			return nInch;
		}

		#endregion

		#region public static double DotToPixel(double nDensity, int nDot, float nDpi)

		/// <summary>
		/// Dots / dpm gives mm, / 25.4 gives inches, × nDpi gives pixels. Example: 80 dots at 8 dpm
		/// and 96 dpi is 96 × 80 / 25.4 / 8 ≈ 37.8 px.
		/// </summary>
		public static double DotToPixel(double nDensity, int nDot, float nDpi) {

			double nPixel = 0.0;
			try {
				nPixel = nDpi * nDot / MmPerInch / nDensity;
			}
			catch (DivideByZeroException) {
			}

			return nPixel;
		}

		/// <summary>
		/// Same conversion for a dot count that is not whole (sizes already scaled or halved).
		/// </summary>
		public static double DotToPixel(double nDensity, double nDot, float nDpi) {
			// Same formula as the int overload but without the try block. It takes fractional dot
			// counts, such as a width that was already halved.
			return nDpi * nDot / MmPerInch / nDensity;
		}

		#endregion

		#region public static double DotToPoint(double nDensity, int nDot)

		/// <summary>
		/// Uses 72 points per inch: 254 dots at 10 dpm is 1 in, which is 72 pt.
		/// </summary>
		public static double DotToPoint(double nDensity, int nDot) {
			return DotToInch(nDensity, nDot) * 72.0;
		}

		#endregion

		#region public static double DotToPoint(double nDensity, int nDot, float nDpi)

		/// <summary>
		/// Scales inches by the caller's nDpi instead of 72, so for the same inputs the result
		/// equals DotToPixel.
		/// </summary>
		public static double DotToPoint(double nDensity, int nDot, float nDpi) {
			return DotToInch(nDensity, nDot) * nDpi;
		}

		#endregion

		#region public static int MmToDot(double nDensity, object oMm)

		/// <summary>
		/// Dispatches on the boxed type. Only a boxed double or decimal is converted; any other
		/// type, including a boxed int or null, falls through to 0.
		/// </summary>
		public static int MmToDot(double nDensity, object oMm) {
			if (oMm is double) {
				return MmToDot(nDensity, (double)oMm);
			}
			else if (oMm is decimal) {
				return MmToDot(nDensity, (decimal)oMm);
			}

			return 0;
		}

		#endregion

		#region public static int MmToDot(double nDensity, double nMm)

		/// <summary>
		/// Rounds half away from zero through RoundDot: 10.0625 mm at 8 dpm is 80.5 dots and
		/// becomes 81.
		/// </summary>
		public static int MmToDot(double nDensity, double nMm) {
			return RoundDot(nMm * nDensity);
		}

		#endregion

		/// <summary>
		/// 小数点以下を切り捨ててドットに変換する
		/// </summary>
		#region public static int MmToDotGDI(double nDensity, double nMm)

		public static int MmToDotGDI(double nDensity, double nMm) {
			// Truncates toward zero instead of rounding. For 1.99 mm at 8 dpm the product is
			// 15.92, so this gives 15 where MmToDot gives 16.
			return (int)(nMm * nDensity);
		}

		#endregion

		/// <summary>整数のミリ値（定数など）をドットに変換する</summary>
		public static int MmToDot(double nDensity, int nMm) {
			// Without this overload an int argument would be ambiguous between the double and
			// decimal overloads, because int converts implicitly to both. It widens to double and
			// rounds the same way.
			return MmToDot(nDensity, (double)nMm);
		}

		#region public static int MmToDot(double nDensity, decimal nMm)

		/// <summary>
		/// The decimal is cast to double before multiplying, so the result matches the double
		/// overload for the same value.
		/// </summary>
		public static int MmToDot(double nDensity, decimal nMm) {
			return RoundDot((double)nMm * nDensity);
		}

		#endregion

		#region public static double MmToInch(object oMm)

		/// <summary>
		/// Same boxed dispatch as MmToDot(object): only double and decimal convert; anything else,
		/// including null, gives 0.0.
		/// </summary>
		public static double MmToInch(object oMm) {
			if (oMm is double) {
				return MmToInch((double)oMm);
			}
			else if (oMm is decimal) {
				return MmToInch((decimal)oMm);
			}

			return 0.0;
		}

		#endregion

		#region public static double MmToInch(double nMm)

		/// <summary>
		/// 25.4 mm gives 1.0 in.
		/// </summary>
		public static double MmToInch(double nMm) {
			return nMm / MmPerInch;
		}

		#endregion

		#region public static double MmToInch(decimal nMm)

		public static double MmToInch(decimal nMm) {
			return (double)nMm / MmPerInch;
		}

		#endregion

		#region public static double MmToPixel(object oMm, float nDpi)

		/// <summary>
		/// Boxed dispatch again: an unsupported boxed type or null gives 0.0 pixels.
		/// </summary>
		public static double MmToPixel(object oMm, float nDpi) {
			if (oMm is double) {
				return MmToPixel((double)oMm, nDpi);
			}
			else if (oMm is decimal) {
				return MmToPixel((decimal)oMm, nDpi);
			}

			return 0.0;
		}

		#endregion

		#region public static double MmToPixel(double nMm, float nDpi)

		/// <summary>
		/// Millimetres to inches to pixels: 25.4 mm at 96 dpi gives 96 px.
		/// </summary>
		public static double MmToPixel(double nMm, float nDpi) {
			return nMm * nDpi / MmPerInch;
		}

		#endregion

		#region public static double MmToPixel(decimal nMm, float nDpi)

		public static double MmToPixel(decimal nMm, float nDpi) {
			return (double)nMm * nDpi / MmPerInch;
		}

		#endregion

		#region public static double MmToPoint(decimal nMm)

		/// <summary>
		/// Only a decimal overload exists for points: 25.4 mm gives 72 pt.
		/// </summary>
		public static double MmToPoint(decimal nMm) {
			return MmToInch(nMm) * 72.0;
		}

		#endregion

		#region public static int InchToDot(double nDensity, double nInch)

		/// <summary>
		/// Inches to mm to dots, rounded half away from zero: 1 in at 8 dpm is 203.2 dots and
		/// becomes 203.
		/// </summary>
		public static int InchToDot(double nDensity, double nInch) {
			return RoundDot(nInch * MmPerInch * nDensity);
		}

		#endregion

		#region public static double InchToMm(double nInch)

		public static double InchToMm(double nInch) {
			return nInch * MmPerInch;
		}

		#endregion

		public static double InchToPixel(double nInch, float nDpi) {
			return nDpi * nInch;
		}

		public static double InchToPoint(double nInch) {
			return nInch * 72.0;
		}

		#region public static int PixelToDot(double nDensity, double nPixel, float nDpi)

		/// <summary>
		/// Inverse of DotToPixel with rounding: 37.8 px at 96 dpi and 8 dpm is about 80.0 dots, so
		/// 80.
		/// </summary>
		public static int PixelToDot(double nDensity, double nPixel,float nDpi) {
			return RoundDot(nPixel * MmPerInch * nDensity / nDpi);
		}

		#endregion

		#region public static double PixelToMm(double nPixel, float nDpi)

		/// <summary>
		/// 96 px at 96 dpi is 1 in, which is 25.4 mm.
		/// </summary>
		public static double PixelToMm(double nPixel, float nDpi) {
			return nPixel * MmPerInch / nDpi;
		}

		#endregion

		#region public static double PixelToInch(double nPixel, float nDpi)

		public static double PixelToInch(double nPixel, float nDpi) {
			return nPixel / nDpi;
		}

		#endregion

		#region public static int ExchangeDpm(int nValue, double nOldDpm, double nNewDpm)

		/// <summary>
		/// Rescales a dot value from one density to another. It returns the value unchanged when
		/// the old density is 0, which avoids a division by zero, and when both densities are
		/// equal.
		/// </summary>
		public static int ExchangeDpm(int nValue, double nOldDpm, double nNewDpm) {
			if (nOldDpm == 0.0 || nOldDpm == nNewDpm) {
				return nValue;
			}

			// Rounds half away from zero: 100 dots from 8 to 12 dpm gives 150; 5 dots from 12 to 8
			// dpm gives 40 / 12 ≈ 3.33, so 3.
			return RoundDot(nValue * nNewDpm / nOldDpm);
		}

		#endregion

		#region public static int RoundRange(int nValue, int nMin, int nMax)

		/// <summary>
		/// Clamps to the inclusive range: 15 with the range 0–10 gives 10, and -3 gives 0. The
		/// lower bound is tested first.
		/// </summary>
		public static int RoundRange(int nValue, int nMin, int nMax) {
			if (nValue < nMin) {
				return nMin;
			}

			if (nValue > nMax) {
				return nMax;
			}

			return nValue;
		}

		#endregion

		#region public static double ToRoundDown(double dValue, int iDigits)

		/// <summary>
		/// 四捨五入せずに、指定された小数点位置以下の値を切り捨てる
		/// ここで、指定するのは小数点の位置
		/// </summary>
		/// <param name="dValue">数値</param>
		/// <param name="iDigits">切り下げの精度</param>
		/// <returns></returns>
		public static double ToRoundDown(double dValue, int iDigits) {

			// Scale factor that moves the digits to keep to the left of the decimal point; iDigits
			// 2 gives 100.
			double p = Math.Pow(10, iDigits);

			// The int cast truncates toward zero, so 3.14159 with 2 digits gives 314 / 100 = 3.14,
			// and -1.239 gives -1.23. Neither rounds up. The scaled value must fit in an int.
			return (int)(dValue * p) / p;

		}
		#endregion

		#region public static double GetRotationAngle(RotationType eRotation)

		/// <summary>
		/// Maps the enum to a drawing angle. The 90 and 270 cases are swapped, so Rotation90 yields
		/// 270 and Rotation270 yields 90; an unlisted value yields 0. The image and alignment
		/// helpers at the end combine angles the same way.
		/// </summary>
		public static double GetRotationAngle(EnumRotation eRotation) {
			switch (eRotation) {
				case EnumRotation.Rotation0:
					return 0.0;
				case EnumRotation.Rotation90:
					return 270.0;
				case EnumRotation.Rotation180:
					return 180.0;
				case EnumRotation.Rotation270:
					return 90.0;
			}

			return 0.0;
		}

		#endregion

		#region public static DoubleCollection GetDashArray(LineType eLineType)

		/// <summary>
		/// Builds a new dash pattern on each call, for a WPF pen's DashArray, in multiples of the
		/// pen thickness. Solid and unlisted types return an empty collection, which draws a solid
		/// line.
		/// </summary>
		public static DoubleCollection GetDashArray(EnumLineType eLineType) {
			DoubleCollection oDoubleCollection = new DoubleCollection();
			switch (eLineType) {
				case EnumLineType.Dot:
					oDoubleCollection.Add(1.0);
					break;

				case EnumLineType.Dash:
					oDoubleCollection.Add(2.0);
					oDoubleCollection.Add(1.0);
					break;

				// Chain pattern: dash 4, gap 1.5, short dash 1, gap 1.5, repeated along the line.
				case EnumLineType.Chain:
					oDoubleCollection.Add(4.0);
					oDoubleCollection.Add(1.5);
					oDoubleCollection.Add(1.0);
					oDoubleCollection.Add(1.5);
					break;

				// ChainDouble repeats the short dash and gap a second time before the next long
				// dash.
				case EnumLineType.ChainDouble:
					oDoubleCollection.Add(4.0);
					oDoubleCollection.Add(1.5);
					oDoubleCollection.Add(1.0);
					oDoubleCollection.Add(1.5);
					oDoubleCollection.Add(1.0);
					oDoubleCollection.Add(1.5);
					break;

				case EnumLineType.Solid:
					break;
			}

			return oDoubleCollection;
		}

		#endregion

		#region public static DashStyle GetDashStyle(LineType eLineType)

		/// <summary>
		/// Returns one of WPF's built-in DashStyles rather than the custom arrays above; an
		/// unlisted type returns null, which callers must handle.
		/// </summary>
		public static DashStyle GetDashStyle(EnumLineType eLineType) {
			switch (eLineType) {
				case EnumLineType.Solid:
					return DashStyles.Solid;
				case EnumLineType.Dot:
					return DashStyles.Dot;
				case EnumLineType.Dash:
					return DashStyles.Dash;
				case EnumLineType.Chain:
					return DashStyles.DashDot;
				case EnumLineType.ChainDouble:
					return DashStyles.DashDotDot;
			}

			// Reached only by values outside the five listed cases.
			return null;
		}

		#endregion

		/// <summary>
		/// nRatio is a percentage: 150 % of 10 is 15. Math.Round with no mode rounds to even, so 50
		/// % of 5 (2.5) gives 2 and 50 % of 7 (3.5) gives 4.
		/// </summary>
		public static int GetValueMultipliedByRatio(int nValue, double nRatio)
		{
			return (int)Math.Round(((nRatio / 100) * nValue), 0);
		}

		public static double GetRatio(int nBase, int nTarget)
		{
			// A zero base returns 0 instead of dividing; otherwise nTarget is returned as a
			// percentage of nBase, so base 200 and target 50 give 25.0.
			if (nBase == 0)
			{
				return 0;
			}
			else
			{
				// Converted to double first so the division is not integer division; as ints, 50 /
				// 200 would be 0.
				double dblTargetValue = nTarget;
				double dblBaseValue = nBase;
				return ((dblTargetValue / dblBaseValue) * 100);
			}
		}

		/// <summary>
		/// プリンタ解像度を変更したとき、プリンタで印刷できないバーコード、二次元を削除する
		/// </summary>
		/// <param name="oTargetObjects">オブジェクト群</param>
		/// <param name="nOldDpm">旧dpm</param>
		/// <param name="oNewPrinter">新プリンタ</param>
		/// <param name="oFonts">プリンタフォント</param>
		/// <param name="GetString">文言取得用関数</param>
		/// <param name="oLog">ログ</param>
		#region public static void ConvertDesignObjects(DesignObject oTargetObjects, double nOldDpm, PrinterInfo oNewPrinter, Fonts oFonts, Func<string, string> GetString, List<string> oLog)

		/// <param name="oDeviceType">モード</param>
		public static void ConvertDesignObjects(ArrayOfDesignObject oTargetObjects, double nOldDpm, PrinterInfo oNewPrinter, Fonts oFonts, Func<string, string> GetString, List<string> oLog, EnumDeviceType oDeviceType, MLFile oMLFile, out bool bDeleteRFIDObject) {
			// Rewrites one object list for a new printer in a fixed order. It removes objects the
			// printer cannot print, rescales the rest when the density changes, forces red or
			// reverse colours to black, then resolves text fonts and clamps barcode, 2D-code and
			// RFID settings. Removal comes first, so later passes never touch deleted objects.
			// Each change writes one localized message to oLog when oLog is not null.
			var strLog = string.Empty;
			// 切り替え先のプリンタではPre-generated Commandは使用しないのでクリアする
			bDeleteRFIDObject = false;
			oTargetObjects.ClearPregeneratedCommand();

			// バーコード、二次元、合成記号のサポート対象チェック
			foreach (DesignObject oElement in oTargetObjects.ToList()) {
				// The loop walks a ToList snapshot, so calling Remove on the live list inside it
				// does not break the enumeration.
				switch (oElement.ObjectType) {
					case EnumObjectType.Barcode:
						// A barcode is removed when no SupportSymbols entry has its symbol type.
						// The as-cast and null test skip an object whose type tag says Barcode but
						// whose class is different.
						Barcode oBarcode = oElement as Barcode;
						if ((oBarcode != null) &&
							(!oNewPrinter.SupportSymbols.Any(delegate(SupportSymbols oElement2) { return (oElement2.Type == oBarcode.BarcodeType); }))) {
							oTargetObjects.Remove(oBarcode);
							// The localized format string receives the object name as argument 0.
							// The message is written only when a log list was supplied.
							strLog = string.Format(GetString("LayoutConversionLog.#20"), oBarcode.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
						}
						break;

					case EnumObjectType.TwoDimensionCode:
						// 2D codes are matched by TwoDimensionCodeType against the same
						// SupportSymbols list.
						TwoDimensionCode oTwoDimensionCode = oElement as TwoDimensionCode;
						if ((oTwoDimensionCode != null) &&
							(!oNewPrinter.SupportSymbols.Any(delegate(SupportSymbols oElement2) { return (oElement2.Type == oTwoDimensionCode.TwoDimensionCodeType); }))) {
							oTargetObjects.Remove(oTwoDimensionCode);
							strLog = string.Format(GetString("LayoutConversionLog.#26"), oTwoDimensionCode.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
						}
						break;

					case EnumObjectType.CompositeSymbol:
						// Composite symbols are matched by CompositeType against the same list.
						CompositeSymbol oCompositeSymbol = oElement as CompositeSymbol;
						if ((oCompositeSymbol != null) &&
							(!oNewPrinter.SupportSymbols.Any(delegate(SupportSymbols oElement2) { return (oElement2.Type == oCompositeSymbol.CompositeType); }))) {
							oTargetObjects.Remove(oCompositeSymbol);
							strLog = string.Format(GetString("LayoutConversionLog.#28"), oCompositeSymbol.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
						}
						break;

					case EnumObjectType.Reverse:
						// Reverse and red-area objects depend only on whether the new printer
						// defines the matching command.
						if (!oNewPrinter.ReverseCommand.Exist) {
							oTargetObjects.Remove(oElement);
							strLog = string.Format(GetString("LayoutConversionLog.#36"), oElement.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
						}
						break;

					case EnumObjectType.RedArea:
						if (!oNewPrinter.RedAreaCommand.Exist) {
							oTargetObjects.Remove(oElement);
							strLog = string.Format(GetString("LayoutConversionLog.#38"), oElement.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
						}
						break;

					case EnumObjectType.Command:
						// Command objects are removed for colour-printer layouts whatever the
						// target printer is; other device types keep them.
						if (oDeviceType == EnumDeviceType.ColorPrinter) {
							oTargetObjects.Remove(oElement);
							strLog = string.Format(GetString("LayoutConversionLog.#42"), oElement.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
						}
						break;

					case EnumObjectType.Rfid:
						// An RFID object is removed when the printer has no RFID command.
						// ConvertLayoutParameter then resets the form type through the out flag.
						if (!oNewPrinter.RfidCommand.Exist) {
							oTargetObjects.Remove(oElement);
							strLog = string.Format(GetString("LayoutConversionLog.#40"), oElement.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
							bDeleteRFIDObject = true;
						}
						break;
				}
			}

			// The density rescale runs after removal and only when an old density is known
			// (greater than 0) and differs from the new one. Each object's own ExchangeDpm does
			// the work and also receives the printer and device type.
			if (nOldDpm > 0 && nOldDpm != oNewPrinter.Device.Dpm) {
				foreach (DesignObject obj in oTargetObjects) {
					obj.ExchangeDpm(nOldDpm, oNewPrinter.Device.Dpm, oNewPrinter, oDeviceType);
				}
			}

			// 「2 Color」がない場合は、黒固定
			if (!oNewPrinter.ObjectCommon.TwoColor) {
				// Where filters the live list lazily. Only PrintColor changes inside the loop, so
				// the collection itself is not modified during enumeration.
				foreach (DesignObject oElement in oTargetObjects.Where(delegate(DesignObject oElement) { return oElement.PrintColor == EnumPrintColor.Red; })) {
					oElement.PrintColor = EnumPrintColor.Black;
					strLog = string.Format(GetString("LayoutConversionLog.#15"), oElement.Name);
					if (oLog != null) {
						oLog.Add(strLog);
					}
				}
			}

			// 「Black Reversal」がない場合は、黒固定
			if (!oNewPrinter.ReverseCommand.Exist) {
				// Reverse is only checked after the red pass, so an object can have been red or
				// reverse, but not both.
				foreach (DesignObject oElement in oTargetObjects.Where(delegate(DesignObject oElement) { return oElement.PrintColor == EnumPrintColor.Reverse; })) {
					oElement.PrintColor = EnumPrintColor.Black;
					strLog = string.Format(GetString("LayoutConversionLog.#16"), oElement.Name);
					if (oLog != null) {
						oLog.Add(strLog);
					}
				}
			}

			// フォントのサポート対象チェック
			foreach (Text oText in oTargetObjects.Where(delegate(DesignObject oElement) { return oElement.ObjectType == EnumObjectType.Text; })) {
				// Only printer-font text is examined. It moves to a Windows font when the new
				// printer lacks the font model or the layout targets a colour printer. It may
				// instead keep its font with rescaled magnifications when only the density
				// changed.
				if (oText.FontType == EnumFontType.Printer) {
					bool bUseWindowsFont = false;
					if (!oNewPrinter.SupportFonts.Any(delegate(SupportFonts oElement) { return (oElement.Model == oText.FontName); }) || oDeviceType == EnumDeviceType.ColorPrinter) {
						// フォント名がサポート対象ではないので、フォント種別をWindowsフォントに変更
						bUseWindowsFont = true;
					}
					// 旧解像度フォントが切替先で使用できない場合
					else if (nOldDpm > 0 && nOldDpm != oNewPrinter.Device.Dpm) {
						// Magnifications are rescaled only for a font found in the old table whose
						// type is none of outline, outline kanji, multilingual or scalable, whose
						// Dpm is 0, and whose settings are PrinterFontSettings. Otherwise
						// bUseWindowsFont stays false and the font is kept unchanged.
						var oFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oText.FontName);
						PrinterFontSettings oPrinterFontSettings = oText.FontTypeSettings as PrinterFontSettings;
						if (oFont != null &&
							oFont.FontBasic.Type != EnumFontTypes.Outline &&
							oFont.FontBasic.Type != EnumFontTypes.OutlineKanji &&
							oFont.FontBasic.Type != EnumFontTypes.Multilingual &&
							oFont.FontBasic.Type != EnumFontTypes.Scalable &&
							oFont.FontBasic.Dpm == 0 &&
							oPrinterFontSettings != null) {

							//フォント設定を取得する
							double dblOldDpm = nOldDpm;
							double dblNewDpm = oNewPrinter.Device.Dpm;

							//整数かつプリンタ最大倍率以内かをチェックする
							double dblConvertHeight = oPrinterFontSettings.FontHeight * (dblNewDpm / dblOldDpm);
							// Magnifications scale with the density ratio and must stay whole
							// numbers within ZoomMax. Height 2 from 8 to 12 dpm becomes 3.0 and is
							// kept; height 3 becomes 4.5, which is not whole, so the text falls
							// back to a Windows font.
							double dblConvertWidth = oPrinterFontSettings.FontWidth * (dblNewDpm / dblOldDpm);
							if (Math.Round(dblConvertHeight) == dblConvertHeight &&
								dblConvertHeight <= oNewPrinter.FontCommand.ZoomMax &&
								Math.Round(dblConvertWidth) == dblConvertWidth &&
								dblConvertWidth <= oNewPrinter.FontCommand.ZoomMax ) {

								// The cast is exact because both values were just checked to be
								// whole.
								oPrinterFontSettings.FontHeight = (int)dblConvertHeight;
								oPrinterFontSettings.FontWidth = (int)dblConvertWidth;

							} else {
								// 換算できない倍率はWindowsフォントに変更
								bUseWindowsFont = true;
							}

						}
					}
					if (bUseWindowsFont) {
						Font oFont = null;
						Font oNewFont = null;
						PrinterFontSettings oPrinterFontSettings;
						string strAlternativeWindowsFontFaceName = string.Empty;

						// 置換後のレイアウトが使用できるフォントで旧プリンタフォントを使用しているならば変更する
						oFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oText.FontName);
						// The font is looked up by model name in the old printer's font table.
						// When the model is unknown, nothing changes and nothing is logged, so the
						// text stays a printer font.
						if (oFont != null) {
							// First choice is an equivalent printer font on the new printer. Only
							// Telrivia-printer layouts take it; a colour-printer layout always
							// falls through to the Windows-font branch.
							oNewFont = oNewPrinter.ChangeFont(oFont, nOldDpm, oNewPrinter.Device.Dpm);
							// The name stays empty on the printer-font path and for bitmap
							// sources. An empty name selects the shorter log message at the end of
							// this block.
							string strBackUpWindwosFaceName = string.Empty;	// ログ出力用にWindowsフォント名を保持する
							if (oNewFont != null && oDeviceType == EnumDeviceType.TelriviaPrinter) {
								// レイアウトのフォントを置換後のレイアウトで対応できるフォントに変更
								oPrinterFontSettings = oText.FontTypeSettings as PrinterFontSettings;
								if (oPrinterFontSettings != null) {
									// Only the font name changes; magnifications and the other
									// printer-font settings are kept.
									oPrinterFontSettings.FontName = oNewFont.FontBasic.Model;
								}
							}
							else {
								// プリンタフォントでは置き換え不可能なので、Windowsフォントに置き換え
								oPrinterFontSettings = oText.FontTypeSettings as PrinterFontSettings;
								if (oPrinterFontSettings != null) {
									// Proportional spacing is kept only when the font supports it
									// and the text asked for it. For outline and bitmap sources it
									// then makes the Windows width automatic (0).
									bool bProportional = oFont.Attribute.Proportional && oPrinterFontSettings.IsProportional;

									// 代替Windowsフォント名を取得
									if (oFont.IsMultilingualFont || oFont.IsScalableFont) {
										//Multilingual/Scalable フォントは明朝かゴシックかのみで判定
										strAlternativeWindowsFontFaceName = GetAlternativeWindowsFontMultilingualOrScalable(oFont.FontBasic.Name.ToString().ToLower().Contains("mincho"));

									} else {
										// Picks the proportional or fixed face name that the old
										// font table records for this model; an unknown model
										// gives an empty name.
										strAlternativeWindowsFontFaceName = GetAlternativeWindowsFont(oText.FontName, bProportional, oFonts);
									}

									// フォント種別をWindowsフォントに変更
									oText.FontType = EnumFontType.Windows;

									// WindowsフォントのフォントサイズをPrinterフォントのフォントサイズに合わせる
									WindowsFontSettings oDestSettings = WindowsFontSettings.CreateDefaultDataInstance();
									// The width is set explicitly below, so automatic width is
									// off. A width of 0 is what the log later shows as automatic
									// size.
									oDestSettings.IsAutoFontWidth = false;
									if (oFont.IsOutlineFont) {
										// Outline sizes are stored in dots and converted to points
										// at the new density: 100 dots at 8 dpm is 100 / 203.2 ×
										// 72 ≈ 35.4 pt. The width is then halved.
										oDestSettings.FontHeight = DotToPoint(oNewPrinter.Device.Dpm, oPrinterFontSettings.FontOutlineHeight);

										// プロポーショナルの場合は横幅自動
										oDestSettings.FontWidth = bProportional ? 0 : (DotToPoint(oNewPrinter.Device.Dpm, oPrinterFontSettings.FontOutlineWidth) / 2);

										// 置換後のフォントはFaceNameを指定する
										strBackUpWindwosFaceName = strAlternativeWindowsFontFaceName;
									}
									else if ((oFont.IsMultilingualFont || oFont.IsScalableFont)) {
										// Multilingual and scalable fonts use the same conversion
										// but never get automatic width, whatever bProportional
										// is.
										oDestSettings.FontHeight = DotToPoint(oNewPrinter.Device.Dpm, oPrinterFontSettings.FontOutlineHeight);
										oDestSettings.FontWidth = DotToPoint(oNewPrinter.Device.Dpm, oPrinterFontSettings.FontOutlineWidth) / 2;

										// 置換後のフォントはFaceNameを指定する
										strBackUpWindwosFaceName = strAlternativeWindowsFontFaceName;
									}

									else {
										// ビットマップフォントは元フォントのサイズと倍率から算出する
										Font oSourceFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oPrinterFontSettings.FontName);
										if (oSourceFont != null) {
											// For bitmap fonts the base glyph size comes from the
											// LogFont at the old density, times the integer
											// magnification. A 24-dot glyph at 8 dpm with height
											// magnification 2 is 24 / 203.2 × 72 × 2 ≈ 17.0 pt.
											// LogFont heights may be negative, hence Math.Abs.
											double dblHeight = DotToPoint(nOldDpm, Math.Abs(oSourceFont.LogFont.Height));
											double dblWidth = DotToPoint(nOldDpm, oSourceFont.LogFont.Width);

											oDestSettings.FontHeight = dblHeight * oPrinterFontSettings.FontHeight;
											oDestSettings.FontWidth = bProportional ? 0 : (dblWidth * oPrinterFontSettings.FontWidth);
										}
									}

									// The new settings object replaces the printer-font settings
									// entirely; apart from the name and sizes set above, it holds
									// the defaults from CreateDefaultDataInstance.
									oDestSettings.FontName = strAlternativeWindowsFontFaceName;
									oText.FontTypeSettings = oDestSettings;
								}
							}

							// The name-and-size message is used only on the outline and
							// multilingual/scalable paths, which set the backup name.
							if (string.IsNullOrEmpty(strBackUpWindwosFaceName)) {
								// プリンタフォント->Windowsフォントに置き換え
								strLog = string.Format(GetString("LayoutConversionLog.#17"), oText.Name);
							} else {
								// プリンタフォント->Windowsフォント(指定したWindowsフォントも記述)に置き換え
								WindowsFontSettings oWindowsFontSettings = oText.FontTypeSettings as WindowsFontSettings;
								// The cast target is not null here, because the backup name is set
								// only on a path that assigns a WindowsFontSettings. A width of 0
								// prints the localized automatic-size word instead of a number.
								string strHeight = LibNumber<double>.ToRoundDown(oWindowsFontSettings.FontHeight, 1).ToString();
								string strWidth = (oWindowsFontSettings.FontWidth == 0 ? GetString("LayoutConversionLog.AutoSize") : LibNumber<double>.ToRoundDown(oWindowsFontSettings.FontWidth, 1).ToString());
								strLog = string.Format(GetString("LayoutConversionLog.#17.FontNameSize"), oText.Name, strBackUpWindwosFaceName, strHeight, strWidth);
							}

							if (oLog != null) {
								oLog.Add(strLog);
							}
						}
					}
				}

				// Runs after the swap logic, so it sees only text that is still a printer font,
				// including text renamed to the new printer's model or with rescaled
				// magnifications.
				if (oText.FontType == EnumFontType.Printer) {
					Font oFont = null;
					oFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oText.FontName);
					// プリンタフォントのデフォルト倍率は以下が上限
					if (oFont != null && !oFont.IsOutlineFont) {
						// Non-outline printer fonts are limited to the printer's ZoomMax; width
						// and height are clamped and logged separately, so one text can add two
						// messages.
						PrinterFontSettings oPrinterFontSettings = oText.FontTypeSettings as PrinterFontSettings;
						if (oPrinterFontSettings != null)
						{
							if (oPrinterFontSettings.FontWidth > oNewPrinter.FontCommand.ZoomMax)
							{
								oPrinterFontSettings.FontWidth = oNewPrinter.FontCommand.ZoomMax;
								strLog = string.Format(GetString("LayoutConversionLog.Text.PrinterFontSettings.FontWidth.ZoomMax"), oText.Name);
								if (oLog != null)
								{
									oLog.Add(strLog);
								}
							}
							if (oPrinterFontSettings.FontHeight > oNewPrinter.FontCommand.ZoomMax)
							{
								oPrinterFontSettings.FontHeight = oNewPrinter.FontCommand.ZoomMax;
								strLog = string.Format(GetString("LayoutConversionLog.Text.PrinterFontSettings.FontHeight.ZoomMax"), oText.Name);
								if (oLog != null)
								{
									oLog.Add(strLog);
								}
							}
						}
					}
				}

			}	// foreach完了

			// バーコードのサポート対象チェック
			foreach (Barcode oBarcode in oTargetObjects.Where(delegate(DesignObject oElement) { return oElement.ObjectType == EnumObjectType.Barcode; })) {
				// 「No Support Ratio(固有比なし)」の記号を含むので、バーコードはRatio(比率)を「1:2」固定にする
				if ((oNewPrinter.SymbolCommand.RatioMax == 0) && (oBarcode.BarRatio == EnumBarRatio.AnyRatio)) {
					// When the printer reports a RatioMax of 0, an AnyRatio barcode is set to the
					// fixed narrow-to-wide 1:2 ratio.
					oBarcode.BarRatio = EnumBarRatio.Narrow1_Wide2;
					strLog = string.Format(GetString("LayoutConversionLog.#21"), oBarcode.Name);
					if (oLog != null) {
						oLog.Add(strLog);
					}
				}
				// バーコード高さ
				if (oBarcode.BarHeight > oNewPrinter.SymbolCommand.BarcodeHeightMax) {
					// Heights above BarcodeHeightMax are clamped to it; lower heights are left
					// alone.
					oBarcode.BarHeight = oNewPrinter.SymbolCommand.BarcodeHeightMax;
					strLog = string.Format(GetString("LayoutConversionLog.#22"), oBarcode.Name);
					if (oLog != null) {
						oLog.Add(strLog);
					}
				}
				// バーコード倍率
				int nBarcodeZoomMax = oNewPrinter.SymbolCommand.BarcodeZoomMax;
				// For EnumDeviceType.TelriviaPrinter layouts, the seven GS1 DataBar types listed
				// use a fixed limit of 12 in place of the printer's BarcodeZoomMax, which can
				// raise or lower the limit for them.
				if(oDeviceType == EnumDeviceType.TelriviaPrinter) {
					switch(oBarcode.BarcodeType) {
						case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
						case EnumSymbolTypes.Gs1DataBar_Truncated:
						case EnumSymbolTypes.Gs1DataBar_Stacked:
						case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
						case EnumSymbolTypes.Gs1DataBar_Limited:
						case EnumSymbolTypes.Gs1DataBar_Expanded:
						case EnumSymbolTypes.Gs1DataBar_ExpandedStacked:
							nBarcodeZoomMax = 12;
							break;
					}
				}
				// Magnification above the chosen limit is clamped and logged; lower values stay.
				if (oBarcode.Magnification > nBarcodeZoomMax) {
					oBarcode.Magnification = nBarcodeZoomMax;
					strLog = string.Format(GetString("LayoutConversionLog.#23"), oBarcode.Name);
					if (oLog != null) {
						oLog.Add(strLog);
					}
				}

				// バーコードの説明文
				if (oBarcode.AddCharDescription == EnumAddCharDescription.Exist ||
					oBarcode.AddCharDescription == EnumAddCharDescription.GuardbarDisabled) {
					// The Exist and GuardbarDisabled description modes carry a
					// CharDescriptionFontSettings that may name a printer font. That font goes
					// through the same support test as text: an unknown model, or any
					// colour-printer layout, triggers replacement.
					if (oBarcode.CharDescriptionFontSettings.FontType == EnumFontType.Printer) {
						if (!oNewPrinter.SupportFonts.Any(delegate(SupportFonts oElement) { return (oElement.Model == oBarcode.CharDescriptionFontSettings.PrinterFontName); }) || oDeviceType == EnumDeviceType.ColorPrinter) {
							// フォント名がサポート対象ではないので置き換え
							Font oFont = null;
							Font oChangeFont = null;
							// The old font is looked up by model; if it is absent, the description
							// font is left as is and nothing is logged.
							oFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oBarcode.CharDescriptionFontSettings.PrinterFontName);
							if (oFont != null) {
								oChangeFont = oNewPrinter.ChangeFont(oFont, nOldDpm, oNewPrinter.Device.Dpm);
								string strBackUpWindowsFaceName = string.Empty;	// ログ出力用にWindowsフォント名を保持する
								// For EnumDeviceType.TelriviaPrinter layouts with an equivalent
								// font, only the printer font name is replaced.
								if (oChangeFont != null && oDeviceType == EnumDeviceType.TelriviaPrinter) {
									// レイアウトのフォントを置換後のレイアウトで対応できるフォントに変更
									oBarcode.CharDescriptionFontSettings.PrinterFontName = oChangeFont.FontBasic.Model;
								}
								else {
									// プリンタフォントでは置き換え不可能なので、Windowsフォントに置き換え
									bool bProportional = oFont.Attribute.Proportional && oBarcode.CharDescriptionFontSettings.IsPrinterFontProportional;

									// The face name is chosen as on the text path: multilingual
									// and scalable fonts by whether their lower-cased name
									// contains mincho, the others from the old font table.
									string strAlternativeWindowsFontFaceName;

									if (oFont.IsMultilingualFont || oFont.IsScalableFont) {
										//Multilingual・Scalable フォントは明朝かゴシックかのみで判定
										strAlternativeWindowsFontFaceName = GetAlternativeWindowsFontMultilingualOrScalable(oFont.FontBasic.Name.ToString().ToLower().Contains("mincho"));

									} else {
										// 代替Windowsフォント名を取得
										strAlternativeWindowsFontFaceName = GetAlternativeWindowsFont(oBarcode.CharDescriptionFontSettings.PrinterFontName, bProportional, oFonts);
									}

									// フォント種別をWindowsフォントに変更
									EnumFontType eFontType = EnumFontType.Windows;
									// The font type ends up Windows on every path; only the GDI
									// flag varies. The flag becomes true when the maintenance
									// default is GDI, and is forced back to false for
									// colour-printer layouts. The file-version check only sets
									// Windows again. An exception keeps whatever was assigned
									// before it.
									bool bIsWindowsFontGDI = false;
									try {
										EnumDefaultWindowsFontType? eDefaultWindowsFontType = Manager.App.MaintenanceSettings.DefaultSetting.DesignWindowsFontType;
										if (eDefaultWindowsFontType == EnumDefaultWindowsFontType.GDI) {
											eFontType = EnumFontType.Windows;
											bIsWindowsFontGDI = true;
										}
										if (oDeviceType == EnumDeviceType.ColorPrinter) {
											eFontType = EnumFontType.Windows;
											bIsWindowsFontGDI = false;
										}
										if (oMLFile != null && !oMLFile.IsFileVersionAtLeast(2, EnumMLFileFormat.MLV6, false)) {
											eFontType = EnumFontType.Windows;
										}
									}
									catch { }
									// Unlike the text path, the description settings are updated
									// field by field instead of being replaced by a new object.
									oBarcode.CharDescriptionFontSettings.FontType = eFontType;
									oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI = bIsWindowsFontGDI;

									// WindowsフォントのフォントサイズをPrinterフォントのフォントサイズに合わせる
									WindowsFontSettings oDestSettings = WindowsFontSettings.CreateDefaultDataInstance();
									if (oFont.IsOutlineFont) {
										// Outline and multilingual/scalable sizes convert exactly
										// as for text: dots at the new density to points, with the
										// width halved.
										oBarcode.CharDescriptionFontSettings.WindowsFontHeight = DotToPoint(oNewPrinter.Device.Dpm, oBarcode.CharDescriptionFontSettings.PrinterFontOutlineHeight);

										// プロポーショナルの場合は横幅自動
										oBarcode.CharDescriptionFontSettings.WindowsFontWidth = bProportional ? 0 : (DotToPoint(oNewPrinter.Device.Dpm, oBarcode.CharDescriptionFontSettings.PrinterFontOutlineWidth) / 2);
										strBackUpWindowsFaceName = strAlternativeWindowsFontFaceName;
									} else if (oFont.IsMultilingualFont || oFont.IsScalableFont) {
										oBarcode.CharDescriptionFontSettings.WindowsFontHeight = DotToPoint(oNewPrinter.Device.Dpm, oBarcode.CharDescriptionFontSettings.PrinterFontOutlineHeight);
										oBarcode.CharDescriptionFontSettings.WindowsFontWidth = DotToPoint(oNewPrinter.Device.Dpm, oBarcode.CharDescriptionFontSettings.PrinterFontOutlineWidth) / 2;
										strBackUpWindowsFaceName = strAlternativeWindowsFontFaceName;
									}
									else {
										// ビットマップフォントは元フォントのサイズと倍率から算出する
										Font oSourceFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oBarcode.CharDescriptionFontSettings.PrinterFontName);
										if (oSourceFont != null) {
											double dblHeight = DotToPoint(nOldDpm, Math.Abs(oSourceFont.LogFont.Height));
											double dblWidth = DotToPoint(nOldDpm, oSourceFont.LogFont.Width);

											oBarcode.CharDescriptionFontSettings.WindowsFontHeight = dblHeight * oBarcode.CharDescriptionFontSettings.PrinterFontHeight;
											// The width is 0 (automatic) when the description font
											// is marked proportional; otherwise the glyph width
											// times the width magnification.
											oBarcode.CharDescriptionFontSettings.WindowsFontWidth = (oBarcode.CharDescriptionFontSettings.IsPrinterFontProportional ? 0 : dblWidth * oBarcode.CharDescriptionFontSettings.PrinterFontWidth);
										}
									}
									// The WPF-style name and the Win32 family name both receive
									// the alternative face.
									oBarcode.CharDescriptionFontSettings.WindowsFontName = strAlternativeWindowsFontFaceName;
									oBarcode.CharDescriptionFontSettings.Win32FamilyName = strAlternativeWindowsFontFaceName;
									if (eFontType == EnumFontType.Windows && bIsWindowsFontGDI) {
										// A fresh GDI LOGFONT is built only when GDI was chosen.
										// Its face name is overridden only when the backup name is
										// set, which happens for outline, multilingual and
										// scalable sources.
										oBarcode.CharDescriptionFontSettings.InitializeWindowsGDILogFont();
										if (!string.IsNullOrWhiteSpace(strBackUpWindowsFaceName)) {
											oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName = strBackUpWindowsFaceName;
										}
									}
								}

								// As for text, an empty backup name selects the message without
								// the face name and sizes.
								if (string.IsNullOrEmpty(strBackUpWindowsFaceName)) {
									// プリンタフォント->Windowsフォントに置き換え
									strLog = string.Format(GetString("LayoutConversionLog.#25.Font"), oBarcode.Name);
								}
								else {
									// プリンタフォント->Windowsフォント(指定したWindowsフォントも記述)に置き換え
									string strHeight = LibNumber<double>.ToRoundDown(oBarcode.CharDescriptionFontSettings.WindowsFontHeight, 1).ToString();
									string strWidth = (oBarcode.CharDescriptionFontSettings.WindowsFontWidth == 0 ? GetString("LayoutConversionLog.AutoSize") : LibNumber<double>.ToRoundDown(oBarcode.CharDescriptionFontSettings.WindowsFontWidth, 1).ToString());
									strLog = string.Format(GetString("LayoutConversionLog.#17.FontNameSize"), oBarcode.Name, strBackUpWindowsFaceName, strHeight, strWidth);
								}

								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
						}
					}

					// Runs after the replacement, so only descriptions still using a printer font
					// are clamped to ZoomMax, width and height separately.
					if (oBarcode.CharDescriptionFontSettings.FontType == EnumFontType.Printer) {
						var oFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oBarcode.CharDescriptionFontSettings.PrinterFontName);
						// プリンタフォントのデフォルト倍率は以下が上限
						if (oFont != null && !oFont.IsOutlineFont) {
							CharDescriptionFontSettings oFontSettings = oBarcode.CharDescriptionFontSettings;
							if (oFontSettings != null)
							{
								if (oFontSettings.PrinterFontWidth > oNewPrinter.FontCommand.ZoomMax)
								{
									oFontSettings.PrinterFontWidth = oNewPrinter.FontCommand.ZoomMax;
									strLog = string.Format(GetString("LayoutConversionLog.Barcode.CharDescriptionFontSettings.PrinterFontWidth.ZoomMax"), oBarcode.Name);
									if (oLog != null)
									{
										oLog.Add(strLog);
									}
								}
								if (oFontSettings.PrinterFontHeight > oNewPrinter.FontCommand.ZoomMax)
								{
									oFontSettings.PrinterFontHeight = oNewPrinter.FontCommand.ZoomMax;
									strLog = string.Format(GetString("LayoutConversionLog.Barcode.CharDescriptionFontSettings.PrinterFontHeight.ZoomMax"), oBarcode.Name);
									if (oLog != null)
									{
										oLog.Add(strLog);
									}
								}
							}
						}
					}
				}

				// 文字記述設定
				if (oBarcode.AddCharDescription == EnumAddCharDescription.GuardbarEnabled
							&& !oNewPrinter.DescriptionFonts.Any(delegate(Font oElement) { return (oElement.FontBasic.Model == oBarcode.CharDescriptionTypeSettings.CharType); })) {
					//文字があれば置き換え
					bool bExist = false;
					// A GuardbarEnabled description uses a description font (CharType) that must
					// exist in the new printer's DescriptionFonts. Otherwise it is first mapped
					// through ChangeDescriptionFont.
					Font oFont = null;
					Font oNewFont = null;
					oFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == oBarcode.CharDescriptionTypeSettings.CharType);
					if (oFont != null) {
						oNewFont = oNewPrinter.ChangeDescriptionFont(oFont, nOldDpm, oNewPrinter.Device.Dpm);
						if (oNewFont != null) {
							// レイアウトのフォントを置換後のレイアウトで対応できるフォントに変更
							oBarcode.CharDescriptionTypeSettings.CharType = oNewFont.FontBasic.Model;
							strLog = string.Format(GetString("LayoutConversionLog.#25.Type"), oBarcode.Name);
							if (oLog != null) {
								oLog.Add(strLog);
							}
							bExist = true;
						}
					}

					// The fallback to the first description font applies only when the mapping
					// failed and the list is non-empty. With no description fonts, the old
					// CharType stays.
					if (!bExist && (oNewPrinter.DescriptionFonts != null) && (oNewPrinter.DescriptionFonts.Count() > 0)) {
						// デフォルトに置き換え
						oBarcode.CharDescriptionTypeSettings.CharType = oNewPrinter.DescriptionFonts[0].FontBasic.Model;
						strLog = string.Format(GetString("LayoutConversionLog.#25.Type"), oBarcode.Name);
						if (oLog != null) {
							oLog.Add(strLog);
						}
						bExist = true;
					}
				}

			}	// foreach完了

			// 二次元のサポート対象チェック
			foreach (TwoDimensionCode oTwoDimensionCode in oTargetObjects.Where(delegate(DesignObject oElement) { return oElement.ObjectType == EnumObjectType.TwoDimensionCode; })) {

				// DataMatrix
				if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.DataMatrix) {
					// A DataMatrix with an explicit cells-per-line or line count is reset to
					// automatic (0, 0) when the printer lacks DataMatrixCellSupport.
					DataMatrixECC200Settings oDataMatrixSettings = oTwoDimensionCode.TwoDimensionCodeSettings as DataMatrixECC200Settings;
					if (oDataMatrixSettings != null) {
						if (oDataMatrixSettings.CellParLine != 0 || oDataMatrixSettings.LineCount != 0) {
							if (!oNewPrinter.SymbolCommand.DataMatrixCellSupport) {
								oDataMatrixSettings.CellParLine = 0;
								oDataMatrixSettings.LineCount = 0;
								strLog = string.Format(GetString("LayoutConversionLog.#27"), oTwoDimensionCode.Name);
								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
						}
					}
				}

				// QRCode
				switch (oTwoDimensionCode.TwoDimensionCodeType) {
					case EnumSymbolTypes.QrCode_Model1:
						QRModelOneSettings oQRModelOneSettings = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings;
						// A fixed QR version is changed to Auto when the printer has no version
						// support. This happens only for Telrivia-printer layouts; colour layouts
						// keep the version.
						if (oQRModelOneSettings != null && oQRModelOneSettings.Version != EnumModel1Version.Auto && !oNewPrinter.SymbolCommand.QRCodeVersionSupport) {
							// バージョン指定非対応のプリンタはオートバージョンにする
							if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
								oQRModelOneSettings.Version = EnumModel1Version.Auto;
							}
						}
						break;

					case EnumSymbolTypes.QrCode_Model2:
						// Model 2, Micro QR, Security QR and GS1 QR follow the Model 1 rule, each
						// with its own version enum.
						QRModelTwoSettings oQRModelTwoSettings = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings;
						if (oQRModelTwoSettings != null && oQRModelTwoSettings.Version != EnumVersion.Auto && !oNewPrinter.SymbolCommand.QRCodeVersionSupport) {
							if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
								oQRModelTwoSettings.Version = EnumVersion.Auto;
							}
						}
						break;

					case EnumSymbolTypes.MicroQr:
						MicroQRSettings oMicroQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings;
						if (oMicroQRSettings != null && oMicroQRSettings.Version != EnumMicroVersion.Auto && !oNewPrinter.SymbolCommand.QRCodeVersionSupport) {
							if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
								oMicroQRSettings.Version = EnumMicroVersion.Auto;
							}
						}
						break;

					case EnumSymbolTypes.SecurityQr:
						SecurityQRSettings oSecurityQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;
						if (oSecurityQRSettings != null && oSecurityQRSettings.Version != EnumVersion.Auto && !oNewPrinter.SymbolCommand.QRCodeVersionSupport) {
							if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
								oSecurityQRSettings.Version = EnumVersion.Auto;
							}
						}
						break;

					case EnumSymbolTypes.Gs1_QrCode:
						GS1QRSettings oGS1QRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings;
						if (oGS1QRSettings != null && oGS1QRSettings.Version != EnumVersion.Auto && !oNewPrinter.SymbolCommand.QRCodeVersionSupport) {
							if (oDeviceType == EnumDeviceType.TelriviaPrinter) {
								oGS1QRSettings.Version = EnumVersion.Auto;
							}
						}
						break;
				}

				//サポートサイズ対応
				if (oMLFile != null) {

					// ファイルバージョンを判定する
					var tupleBefore = oMLFile.GetFileFormatFileVersion();
					// Item3 of the file's format and version tuple gates the size clamps below: 2
					// or more for most symbols, 4 or more for rMQR. An MLV5 layout never
					// qualifies.
					var bFileVersion62r2Over = oMLFile.IsMLV5Layout() == false && tupleBefore.Item3 >= 2;
					var bFileVersion62r4Over = oMLFile.IsMLV5Layout() == false && tupleBefore.Item3 >= 4;

					#region サポートサイズ対応

					switch (oTwoDimensionCode.TwoDimensionCodeType) {

						case EnumSymbolTypes.QrCode_Model1:
							QRModelOneSettings oQRModelOneSettings = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings;
							// Cell-size clamps apply only to EnumDeviceType.TelriviaPrinter
							// layouts of a qualifying file version; the logged value is the
							// clamped size.
							if (oQRModelOneSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over &&
								oQRModelOneSettings.CellSize > oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax) {

								oQRModelOneSettings.CellSize = oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax;
								strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.QRCellSize"), oTwoDimensionCode.Name, oQRModelOneSettings.CellSize);
								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
							break;

						case EnumSymbolTypes.QrCode_Model2:
							QRModelTwoSettings oQRModelTwoSettings = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings;
							if (oQRModelTwoSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over &&
								oQRModelTwoSettings.CellSize > oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax) {

								oQRModelTwoSettings.CellSize = oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax;
								strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.QRCellSize"), oTwoDimensionCode.Name, oQRModelTwoSettings.CellSize);
								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
							break;

						case EnumSymbolTypes.MicroQr:
							MicroQRSettings oMicroQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings;
							if (oMicroQRSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over &&
								oMicroQRSettings.CellSize > oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax) {

								oMicroQRSettings.CellSize = oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax;
								strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.QRCellSize"), oTwoDimensionCode.Name, oMicroQRSettings.CellSize);
								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
							break;

						case EnumSymbolTypes.SecurityQr:
							SecurityQRSettings oSecurityQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;
							// Security QR is compared with its own cell-size maximum instead of
							// the shared QR one.
							if (oSecurityQRSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over &&
								oSecurityQRSettings.CellSize > oNewPrinter.SymbolCommand.TwoDCodeSecurityQRCellSizeMax) {

								oSecurityQRSettings.CellSize = oNewPrinter.SymbolCommand.TwoDCodeSecurityQRCellSizeMax;
								strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.QRCellSize"), oTwoDimensionCode.Name, oSecurityQRSettings.CellSize);
								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
							break;

						case EnumSymbolTypes.Gs1_QrCode:
							GS1QRSettings oGS1QRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings;
							if (oGS1QRSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over &&
								oGS1QRSettings.CellSize > oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax) {

								oGS1QRSettings.CellSize = oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax;
								strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.QRCellSize"), oTwoDimensionCode.Name, oGS1QRSettings.CellSize);
								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
							break;

						// rMQR uses the shared QR maximum but needs the higher file-version gate.
						case EnumSymbolTypes.RmQr:
							RMQRSettings oRMQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as RMQRSettings;
							if (oRMQRSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r4Over &&
								oRMQRSettings.CellSize > oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax) {

								oRMQRSettings.CellSize = oNewPrinter.SymbolCommand.TwoDCodeQRCodeCellSizeMax;
								strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.QRCellSize"), oTwoDimensionCode.Name, oRMQRSettings.CellSize);
								if (oLog != null) {
									oLog.Add(strLog);
								}
							}
							break;

						case EnumSymbolTypes.Pdf417:
							PDF417Settings oPDF417Settings = oTwoDimensionCode.TwoDimensionCodeSettings as PDF417Settings;
							// PDF417 clamps minimum module width and pitch against separate
							// maxima, each logged on its own.
							if (oPDF417Settings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over) {
								//最小モジュールサイズ
								if (oPDF417Settings.MinModuleWidth > oNewPrinter.SymbolCommand.TwoDCodePDFModuleWidthMax) {

									oPDF417Settings.MinModuleWidth = oNewPrinter.SymbolCommand.TwoDCodePDFModuleWidthMax;
									strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.PDFMinModuleWidth"), oTwoDimensionCode.Name, oPDF417Settings.MinModuleWidth);
									if (oLog != null) {
										oLog.Add(strLog);
									}
								}

								//最小縦横比
								if (oPDF417Settings.MinModulePitch > oNewPrinter.SymbolCommand.TwoDCodePDFModulePitchMax) {

									oPDF417Settings.MinModulePitch = oNewPrinter.SymbolCommand.TwoDCodePDFModulePitchMax;
									strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.PDFMinModulePitch"), oTwoDimensionCode.Name, oPDF417Settings.MinModulePitch);
									if (oLog != null) {
										oLog.Add(strLog);
									}
								}
							}
							break;

						case EnumSymbolTypes.DataMatrix:
							DataMatrixECC200Settings oDataMatrixSettings = oTwoDimensionCode.TwoDimensionCodeSettings as DataMatrixECC200Settings;
							// DataMatrix and GS1 DataMatrix share one maximum, applied to the
							// horizontal and vertical cell sizes separately.
							if (oDataMatrixSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over) {

								//最小セルサイズH
								if (oDataMatrixSettings.CellSizeH > oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax) {

									oDataMatrixSettings.CellSizeH = oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax;
									strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.DataMatrixCellSizeH"), oTwoDimensionCode.Name, oDataMatrixSettings.CellSizeH);
									if (oLog != null) {
										oLog.Add(strLog);
									}
								}

								//最小セルサイズV
								if (oDataMatrixSettings.CellSizeV > oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax) {

									oDataMatrixSettings.CellSizeV = oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax;
									strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.DataMatrixCellSizeV"), oTwoDimensionCode.Name, oDataMatrixSettings.CellSizeV);
									if (oLog != null) {
										oLog.Add(strLog);
									}
								}
							}
							break;

						case EnumSymbolTypes.Gs1_DataMatrix:
							GS1DataMatrixSettings oGS1DataMatrixSettings = oTwoDimensionCode.TwoDimensionCodeSettings as GS1DataMatrixSettings;
							if (oGS1DataMatrixSettings != null &&
								oDeviceType == EnumDeviceType.TelriviaPrinter &&
								bFileVersion62r2Over) {

								//最小セルサイズH
								if (oGS1DataMatrixSettings.CellSizeH > oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax) {

									oGS1DataMatrixSettings.CellSizeH = oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax;
									strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.DataMatrixCellSizeH"), oTwoDimensionCode.Name, oGS1DataMatrixSettings.CellSizeH);
									if (oLog != null) {
										oLog.Add(strLog);
									}
								}

								//最小セルサイズV
								if (oGS1DataMatrixSettings.CellSizeV > oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax) {
									oGS1DataMatrixSettings.CellSizeV = oNewPrinter.SymbolCommand.TwoDCodeDataMatrixCellSizeMax;
									strLog = string.Format(GetString("LayoutConversionLog.TwoDimensionCode.DataMatrixCellSizeV"), oTwoDimensionCode.Name, oGS1DataMatrixSettings.CellSizeV);
									if (oLog != null) {
										oLog.Add(strLog);
									}
								}
							}
							break;
					}
					#endregion
				}

			}	// foreach完了

			// RFIDのサポート対象チェック
			// 通信帯域設定
			foreach (Data.Rfid oRfid in oTargetObjects.Where(delegate(DesignObject oElement) { return oElement.ObjectType == EnumObjectType.Rfid; })) {
				// RFID objects that reach this loop survived the removal pass, so the printer has
				// an RFID command. UHF is lowered to HF when that printer lacks UHF support.
				if (oRfid.CommunicationBand == EnumCommunicationBand.UHF && !oNewPrinter.RfidCommand.UHFSupport) {
					oRfid.CommunicationBand = EnumCommunicationBand.HF;
					strLog = string.Format(GetString("LayoutConversionLog.#44"), oRfid.Name);
					if (oLog != null) {
						oLog.Add(strLog);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// <para>レイアウトをプリンタ切り替えに合わせて変換する</para>
		/// <para>従来のレイアウトをプリンタ切替した形に合わせて置き換える</para>
		/// </summary>
		/// <param name="oDesignSettings">OBJECT DESIGN DATA</param>
		/// <param name="nOldDpm">旧Dpm</param>
		/// <param name="bOldBothSide">旧表面／裏面</param>
		/// <param name="oNewPrinter">新プリンタ</param>
		/// <param name="oFonts">プリンタフォント</param>
		/// <param name="oInputSettings">入力設定</param>
		/// <param name="bCanSpeedDepth">速度／印字濃度の変更可否</param>
		///<param name="bGridSetting">グリッド設定の変更可否</param>
		/// <param name="GetString">文言取得用関数</param>
		/// <param name="bRemoveLocalVarialbe">LocalParameterをRemoveするかどうか（従来はFalseがデフォルト）</param>
		/// <param name="oLocalVariables">ローカルパラメータ</param>
		/// <param name="oLog">ログ</param>
		#region public static void ConvertLayoutParameter(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, Fonts oFonts, InputSettings oInputSettings, bool bCanSpeedDepth, bool bGridSetting, Func<string, string> GetString, List<string> oLog)

		public static void ConvertLayoutParameter(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, Fonts oFonts, InputSettings oInputSettings, bool bCanSpeedDepth, bool bGridSetting, Func<string, string> GetString, ArrayOfVariable oLocalVariables, bool bRemoveLocalVarialbe, MLFile oMLFile, ref List<string> oLog) {
			// Adapts the layout-level settings, then both object lists, for a printer switch.
			// Sheet, sensor and gap settings are either reset to the printer's defaults or
			// rescaled. Then come the size clamps, feature flags, RFID variables and both-sided
			// state, and finally ConvertDesignObjects for front and back.
			string StrLog = string.Empty;
			// oLog is passed by ref, so a caller passing null gets the newly created list back.
			if (oLog == null) {
				oLog = new List<string>();
			}

			// 給紙量を変更したかどうか
			bool bIsRPOperation = false;

			// バリアブルで最小高さを持たないプリンタの場合、センサ設定を初期化する
			var bLayout_SensorInit_SC = false;

			// A variable form forces the sensor reset when the new printer supports variable
			// labels and the minimum height for that form type is 0 or less.
			if (oDesignSettings.SheetSettings.IsVariableLabel && oNewPrinter.Area.VariableLabel) {
				if ((oDesignSettings.SheetSettings.SheetTypeID == (int)EnumFormType.VariableNonSeparated && oNewPrinter.Area.VariableNonSeparateMinHeight <= 0) ||
					(oDesignSettings.SheetSettings.SheetTypeID == (int)EnumFormType.VariableJournal && oNewPrinter.Area.VariableJournalMinHeight <= 0)) {
					bLayout_SensorInit_SC = true;
				}
			}
			// 切替後のプリンタがサポートしないセンサの場合は強制的にSensor Settingsを変更する
			if (!oNewPrinter.Sensor.IsSupport(oDesignSettings.SheetSettings.SensorType) || bLayout_SensorInit_SC == true) {

				// センサ タイプ
				oDesignSettings.SheetSettings.SensorType = oNewPrinter.Design.DefaultSensor;
				StrLog = GetString("LayoutConversionLog.#2");
				oLog.Add(StrLog);

				// フォーム タイプ
				if (oDesignSettings.SheetSettings.SheetTypeID != oNewPrinter.Design.DefaultTemplate) {
					oDesignSettings.SheetSettings.SheetTypeID = oNewPrinter.Design.DefaultTemplate;
					StrLog = GetString("LayoutConversionLog.#1");
					oLog.Add(StrLog);
				}

				// Printing Detail Settings - Label Gap
				int nLabelGapV;
				int nLabelGapL;
				int nLabelGapR;
				if (oDesignSettings.SheetSettings.SheetType == EnumSheetType.Label) {
					// Label sheets get default gaps of 3 mm vertically and 1.5 mm on each side,
					// converted by the new device's MM2Dot; other sheet types get 0.
					nLabelGapV = oNewPrinter.Device.MM2Dot(3m);			// ラベルギャップ先後方向はデフォルトサイズ
					nLabelGapL = oNewPrinter.Device.MM2Dot(1.5m);			// ラベルギャップ横方向はデフォルトサイズ
					nLabelGapR = oNewPrinter.Device.MM2Dot(1.5m);			// ラベルギャップ横方向はデフォルトサイズ
				}
				else {
					nLabelGapV = 0;
					nLabelGapL = 0;
					nLabelGapR = 0;
				}

				// ラベルギャップ先後方向
				if (oDesignSettings.PrintDetailSettings.LabelGapV != nLabelGapV) {
					// Each gap is logged only when it actually changes; the message shows the new
					// value converted back to mm.
					oDesignSettings.PrintDetailSettings.LabelGapV = nLabelGapV;
					StrLog = string.Format(GetString("LayoutConversionLog.#6.LabelGapV"), oNewPrinter.Device.Dot2MM(nLabelGapV));
					oLog.Add(StrLog);
				}
				// ラベルギャップ横方向（左）
				if (oDesignSettings.PrintDetailSettings.LabelGapL != nLabelGapL) {
					oDesignSettings.PrintDetailSettings.LabelGapL = nLabelGapL;
					StrLog = string.Format(GetString("LayoutConversionLog.#6.LabelGapL"), oNewPrinter.Device.Dot2MM(nLabelGapL));
					oLog.Add(StrLog);
				}
				// ラベルギャップ横方向（右）
				if (oDesignSettings.PrintDetailSettings.LabelGapR != nLabelGapR) {
					oDesignSettings.PrintDetailSettings.LabelGapR = nLabelGapR;
					StrLog = string.Format(GetString("LayoutConversionLog.#6.LabelGapR"), oNewPrinter.Device.Dot2MM(nLabelGapR));
					oLog.Add(StrLog);
				}

				// Printing Detail Settings - バリアブルの場合には、給紙量はデフォルトの値を強制設定する
				int nPaperFeedV = oNewPrinter.Device.MM2Dot(1.5m);
				// Paper feed is forced to 1.5 mm only when the printer supports variable labels.
				// bIsRPOperation then keeps the later invalid-height adjustment from logging a
				// second feed message.
				if ((oDesignSettings.PrintDetailSettings.PaperFeedV != nPaperFeedV) && oNewPrinter.Area.VariableLabel == true) {
					// 給紙量
					oDesignSettings.PrintDetailSettings.PaperFeedV = nPaperFeedV;
					StrLog = string.Format(GetString("LayoutConversionLog.PaperFeedV"), oNewPrinter.Device.Dot2MM(nPaperFeedV));
					oLog.Add(StrLog);
					bIsRPOperation = true;
				}
			}
			else {
				// バリアブルの場合
				if (!oDesignSettings.SheetSettings.IsVariableLabel && oDesignSettings.SheetSettings.SheetTypeID != 0) {
					// フォーム タイプ
					oDesignSettings.SheetSettings.SheetTypeID = 0;
					// When the sensor is supported, a non-variable sheet with a non-zero type ID
					// is reset to 0.
					StrLog = GetString("LayoutConversionLog.#1");
					oLog.Add(StrLog);
				}

				// Print details are rescaled only on this branch; the reset branch has already
				// written gaps and feed in new-density dots.
				if (nOldDpm > 0 && nOldDpm != oNewPrinter.Device.Dpm) {
					// Printing Detail Settings
					// Spped／Darknessは呼び出し側で設定する
					oDesignSettings.PrintDetailSettings.ExchangeDpm(nOldDpm, oNewPrinter.Device.Dpm, true);
				}
			}

			// Sheet Settings
			IntSize oSheetSizeMax = oNewPrinter.Area.GetSheetSizeMax(oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion);
			// The sheet size is compared in new-density dots with the printer maximum, which
			// depends on whether print-area expansion is on.
			int nSheetHeight = oNewPrinter.Device.MM2Dot(oDesignSettings.SheetSettings.SheetHeight);
			int nSheetWidth = oNewPrinter.Device.MM2Dot(oDesignSettings.SheetSettings.SheetWidth);
			// 切替後のプリンタの印刷領域を越えている場合は丸める
			bool bMaxOverflow = false;
			if (nSheetHeight > oSheetSizeMax.Height) {
				oDesignSettings.SheetSettings.SheetHeight = (decimal)oNewPrinter.Device.Dot2MM(oSheetSizeMax.Height);
				bMaxOverflow = true;
			}
			// 横方向（左右ラベルギャップを考慮して丸める）
			int nLabelGapLR = oSheetSizeMax.Width - oDesignSettings.PrintDetailSettings.LabelGapL - oDesignSettings.PrintDetailSettings.LabelGapR;
			if (nSheetWidth > nLabelGapLR) {
				oDesignSettings.SheetSettings.SheetWidth = (decimal)oNewPrinter.Device.Dot2MM(nLabelGapLR);
				bMaxOverflow = true;
			}
			// Header and tail output are turned off only when a clamp happened and input settings
			// were supplied.
			if (bMaxOverflow) {
				StrLog = GetString("LayoutConversionLog.#3.SheetSize");
				oLog.Add(StrLog);
				if (oInputSettings != null && oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput) {
					oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput = false;
					StrLog = GetString("LayoutConversionLog.#3.Header");
					oLog.Add(StrLog);
				}
				if (oInputSettings != null && oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput) {
					oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput = false;
					StrLog = GetString("LayoutConversionLog.#3.Tail");
					oLog.Add(StrLog);
				}
			}

			// MULTIPLE LAYOUT
			if (nOldDpm > 0 && nOldDpm != oNewPrinter.Device.Dpm) {
				// Multiple-layout sizes are rescaled only when an old density is known and
				// differs.
				oDesignSettings.MultipleSettings.ExchangeDpm(nOldDpm, oNewPrinter.Device.Dpm);
			}

			// バリアブルの無効高さ
			// 切替後のプリンタの無効高さより給紙量が小さい場合は無効高さに合わせる
			if (oDesignSettings.SheetSettings.IsEnableVariableInvalidHeight &&
				oDesignSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Backward && oNewPrinter.Area.VariableLabel &&
				oNewPrinter.Area.VariableInvalidHeight > 0 && oDesignSettings.PrintDetailSettings.PaperFeedV < oNewPrinter.Area.VariableInvalidHeight) {
				// For backward-fed variable labels with the invalid height enabled, paper feed is
				// raised to the printer's invalid height. The message is skipped when the sensor
				// reset already logged a feed change.
				oDesignSettings.PrintDetailSettings.PaperFeedV = oNewPrinter.Area.VariableInvalidHeight;
				if (!bIsRPOperation) {
					StrLog = string.Format(GetString("LayoutConversionLog.PaperFeedV"), oNewPrinter.Device.Dot2MM(oDesignSettings.PrintDetailSettings.PaperFeedV));
					oLog.Add(StrLog);
				}
			}

			// Print Details - Speed／Darkness
			#region Speed／Darkness

			if (bCanSpeedDepth && oDesignSettings.PrintDetailSettings.HasSpeed) {
				// When bCanSpeedDepth is true, the stored speed and darkness are turned off.
				// ConvertColorToTelriviaLayout passes false, which keeps them.
				oDesignSettings.PrintDetailSettings.HasSpeed = false;
				StrLog = GetString("LayoutConversionLog.#4");
				oLog.Add(StrLog);
			}

			if (bCanSpeedDepth && oDesignSettings.PrintDetailSettings.HasDepth) {
				oDesignSettings.PrintDetailSettings.HasDepth = false;
				StrLog = GetString("LayoutConversionLog.#5");
				oLog.Add(StrLog);
			}

			#endregion

			// Printing Details - Cut Position
			if (oDesignSettings.PrintDetailSettings.CutPos != 0) {
				int nCutPosMax = oNewPrinter.Print.CutPosMax;

				// The cut position resets to 0 when the printer cannot eject-cut, reports a
				// maximum of 0, or the value lies outside [-max, max]. With max 100, -120 resets
				// and -80 stays.
				if (!oNewPrinter.Print.EjectCut || (nCutPosMax == 0) || (-nCutPosMax > oDesignSettings.PrintDetailSettings.CutPos) || (nCutPosMax < oDesignSettings.PrintDetailSettings.CutPos)) {
					oDesignSettings.PrintDetailSettings.CutPos = 0;
					StrLog = GetString("LayoutConversionLog.#7");
					oLog.Add(StrLog);
				}
			}

			// Printing Details - Right Side First Printing
			if (!oNewPrinter.Device.RightFeed && oDesignSettings.PrintDetailSettings.IsRightFlow) {
				oDesignSettings.PrintDetailSettings.IsRightFlow = false;
				StrLog = GetString("LayoutConversionLog.#8");
				oLog.Add(StrLog);
			}

			// Printing Details - Expansion of Printing Area
			if (!oNewPrinter.Area.CanExpand && oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion) {
				oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion = false;
				StrLog = GetString("LayoutConversionLog.#9");
				oLog.Add(StrLog);
			}

			// Printing Details - Rotation of Mirror Image
			if (!oNewPrinter.Device.MirrorImage && oDesignSettings.PrintDetailSettings.IsMillarRotation) {
				oDesignSettings.PrintDetailSettings.IsMillarRotation = false;
				StrLog = GetString("LayoutConversionLog.#10");
				oLog.Add(StrLog);
			}

			if (!oNewPrinter.Device.SensorTypeCommand && oDesignSettings.PrintDetailSettings.IsSendSensorTypeCommand) {
				oDesignSettings.PrintDetailSettings.IsSendSensorTypeCommand = false;
				StrLog = GetString("LayoutConversionLog.#43");
				oLog.Add(StrLog);
			}

			// 切替先がRFIDに対応していない場合は
			// RFID変数を削除する。
			if (!oNewPrinter.RfidCommand.Exist || !oNewPrinter.RfidCommand.UHFSupport || oDesignSettings.SheetSettings.IsVariableLabel) {
				// RFID variables are handled when the printer lacks RFID or UHF, or when the sheet
				// is variable. The log entries are written whether or not bRemoveLocalVarialbe
				// lets RemoveVariable run.
				if (oLocalVariables != null && oLocalVariables.Count() > 0) {
					var rfids = new List<VariableItem>();
					foreach (var item in oLocalVariables) {
						if (item.Type == EnumVariableType.RFID) {
							rfids.Add(item);
						}
					}

					if (rfids.Count() > 0) {
						if (bRemoveLocalVarialbe) {
							RemoveVariable(oLocalVariables, rfids);
						}
						foreach (var item in rfids) {
							oLog.Add(string.Format(GetString("LayoutConversionLog.Variable.RemoveRFID"), item.Name));
						}
					}
				}
			}

			// Both-Sided Printing
			if (!bOldBothSide && oNewPrinter.Device.BothSide) {
				// Gaining both-sided support turns it on with fresh back print details; existing
				// back objects are not touched.
				oDesignSettings.PrinterBothSide = true;
				oDesignSettings.BackPrintDetailSettings = new BackPrintDetailSettings();
				StrLog = GetString("LayoutConversionLog.#11");
				oLog.Add(StrLog);
			}

			// 「Both-Sided Printing」がない場合は、裏面のオブジェクトを削除
			if (bOldBothSide && !oNewPrinter.Device.BothSide) {
				oDesignSettings.PrinterBothSide = false;
				// Losing both-sided support clears the back objects; here the back print details
				// are kept.
				oDesignSettings.BackSettings.DesignObjects.Clear();
				StrLog = GetString("LayoutConversionLog.#12");
				oLog.Add(StrLog);
			}

			// 「Grid Setting（Grid Interval設定）」を置き換える
			if (bGridSetting) {
				// The grid interval is taken from the new printer and applied to the front and
				// back display.
				oDesignSettings.FrontDisplaySettings.ItemSettings.ShowGrid(oNewPrinter.Design.GridInterval, oNewPrinter.Device.Dpm);
				oDesignSettings.BackDisplaySettings.ItemSettings.ShowGrid(oNewPrinter.Design.GridInterval, oNewPrinter.Device.Dpm);
			}

			// Object Design Data
			bool bDeleteRFIDObjectFront = false;
			bool bDeleteRFIDObjectBack = false;
			// Front and back lists are converted separately with the same log; each reports its
			// own RFID removal.
			ConvertDesignObjects(oDesignSettings.FrontSettings.DesignObjects, nOldDpm, oNewPrinter, oFonts, GetString, oLog, oDesignSettings.DeviceType, oMLFile, out bDeleteRFIDObjectFront);
			ConvertDesignObjects(oDesignSettings.BackSettings.DesignObjects, nOldDpm, oNewPrinter, oFonts, GetString, oLog, oDesignSettings.DeviceType, oMLFile, out bDeleteRFIDObjectBack);

			// フォーム タイプ
			if ((bDeleteRFIDObjectFront || bDeleteRFIDObjectBack) && oDesignSettings.SheetSettings.SheetTypeID != 0) {
				// An RFID removal on either side resets the form type to 0.
				oDesignSettings.SheetSettings.SheetTypeID = 0;
				StrLog = GetString("LayoutConversionLog.#1");
				oLog.Add(StrLog);
			}
		}

		#endregion

		#region public static void ConvertPrinterDriverLayoutParameter(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, PrinterSettings oNewPrinterSettings, Fonts oFonts, bool bGridSetting, Func<string, string> GetString, List<string> oLog)

		/// <summary>
		/// プリンタドライバにて印刷を行なうWindowsプリンタ Layoutに従い Layout DesignSettings Dataをプリンタドライバ設定に合わせて置き換える
		/// </summary>
		/// <param name="oDesignSettings">Print Design Data</param>
		/// <param name="nOldDpm">前解像度</param>
		/// <param name="oNewPrinter">プリンタ切替先プリンタ</param>
		/// <param name="oNewPrinterSettings">プリンタ切替先のプリンタドライバ選択時のプリンタセッティング</param>
		/// <param name="oFonts">プリンタフォント</param>
		/// <param name="bGridSetting">グリッド設定 変換モード</param>
		/// <param name="GetString">文言取得</param>
		/// <param name="bRemoveLocalVarialbe">LocalParameterをRemove（Local Variable）</param>
		/// <param name="oLocalVariables">LocalVariables</param>
		/// <param name="oLog">ログ</param>
		///  <param name="bConvertPrintOffset">PrintingDetail調整モード</param>
		public static void ConvertPrinterDriverLayoutParameter(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, PrinterSettings oNewPrinterSettings, Fonts oFonts, bool bGridSetting, Func<string, string> GetString, ArrayOfVariable oLocalVariables, bool bRemoveLocalVarialbe, MLFile oMLFile, ref List<string> oLog, bool bConvertPrintOffset = true) {
			// Same role as ConvertLayoutParameter, but for a printer driven by a Windows print
			// driver. The area and density come from PrinterSettings, and several printer-only
			// features are dropped unconditionally. The sheet and sensor are not touched here.
			string StrLog = string.Empty;
			if (oLog == null) {
				oLog = new List<string>();
			}

			// PrinterDriver Area
			// 用紙幅と高さ（1/100インチ）をmmに変換する
			const double Mm_to_Inch = 25.4;

			// PaperSize is in hundredths of an inch: 850 (8.5 in) / 100 × 25.4 = 215.9, rounded to
			// 216 mm.
			double dPaperSizeWidth = Math.Round(((double)oNewPrinterSettings.DefaultPageSettings.PaperSize.Width) / 100 * Mm_to_Inch);
			double dPaperSizeHeight = Math.Round(((double)oNewPrinterSettings.DefaultPageSettings.PaperSize.Height) / 100 * Mm_to_Inch);

			// The new printer's area is overwritten in place with the driver paper size, so the
			// caller's PrinterInfo changes.
			oNewPrinter.Area.Width = oNewPrinter.Device.MM2Dot(dPaperSizeWidth);
			oNewPrinter.Area.Height = oNewPrinter.Device.MM2Dot(dPaperSizeHeight);

			// 切替先のプリンタドライバの解像度に変更する

			double dNewDpm = Math.Round(oNewPrinterSettings.DefaultPageSettings.PrinterResolution.X / Mm_to_Inch, 2);
			// The driver resolution in dpi becomes dpm with two decimals: 300 dpi gives 11.81. The
			// log shows both values as rounded dpi (11.81 × 25.4 ≈ 300).
			if (dNewDpm != nOldDpm) {
				StrLog = string.Format(GetString("LayoutConversionLog.#41"), Math.Round(nOldDpm * Mm_to_Inch), Math.Round(dNewDpm * Mm_to_Inch));
				oLog.Add(StrLog);
			}

			// Printing Detail Settings
			// Spped／Darkness、用紙ガイドは呼出し側で設定する
			oDesignSettings.PrintDetailSettings.ExchangeDpm(nOldDpm, dNewDpm, bConvertPrintOffset);

			// MULTIPLE LAYOUT
			if (nOldDpm > 0 && nOldDpm != oNewPrinter.Device.Dpm) {
				// Multiple settings are rescaled to the driver's density. The guard compares the
				// old density with Device.Dpm.
				oDesignSettings.MultipleSettings.ExchangeDpm(nOldDpm, dNewDpm);
			}

			// PrintDetail - Speed／Darkness
			#region Speed／Darkness

			if (oDesignSettings.PrintDetailSettings.HasSpeed) {
				// Driver printing always drops speed, darkness, cut position, mirror rotation and
				// the sensor-type command, without the capability checks of
				// ConvertLayoutParameter. Right feed and area expansion still depend on the
				// printer.
				oDesignSettings.PrintDetailSettings.HasSpeed = false;
				StrLog = GetString("LayoutConversionLog.#4");
				oLog.Add(StrLog);
			}

			if (oDesignSettings.PrintDetailSettings.HasDepth) {
				oDesignSettings.PrintDetailSettings.HasDepth = false;
				StrLog = GetString("LayoutConversionLog.#5");
				oLog.Add(StrLog);
			}

			#endregion

			// PrintDetail - Cut Position
			if (oDesignSettings.PrintDetailSettings.CutPos != 0) {
				oDesignSettings.PrintDetailSettings.CutPos = 0;
				StrLog = GetString("LayoutConversionLog.#7");
				oLog.Add(StrLog);
			}

			// PrintDetail - Right Side First Printing
			if (!oNewPrinter.Device.RightFeed && oDesignSettings.PrintDetailSettings.IsRightFlow) {
				oDesignSettings.PrintDetailSettings.IsRightFlow = false;
				StrLog = GetString("LayoutConversionLog.#8");
				oLog.Add(StrLog);
			}

			// PrintDetail - Expansion of Printing Area
			if (!oNewPrinter.Area.CanExpand && oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion) {
				oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion = false;
				StrLog = GetString("LayoutConversionLog.#9");
				oLog.Add(StrLog);
			}

			// PrintDetail - Rotation of Mirror Image
			if (oDesignSettings.PrintDetailSettings.IsMillarRotation) {
				oDesignSettings.PrintDetailSettings.IsMillarRotation = false;
				StrLog = GetString("LayoutConversionLog.#10");
				oLog.Add(StrLog);
			}

			if (oDesignSettings.PrintDetailSettings.IsSendSensorTypeCommand) {
				oDesignSettings.PrintDetailSettings.IsSendSensorTypeCommand = false;
				StrLog = GetString("LayoutConversionLog.#43");
				oLog.Add(StrLog);
			}

			// RFID variables are logged on every driver conversion, and removed when
			// bRemoveLocalVarialbe is true.
			if (oLocalVariables != null && oLocalVariables.Count() > 0) {
				var rfids = new List<VariableItem>();
				foreach (var item in oLocalVariables) {
					if (item.Type == EnumVariableType.RFID) {
						rfids.Add(item);
					}
				}

				if (rfids.Count() > 0) {
					if (bRemoveLocalVarialbe) {
						RemoveVariable(oLocalVariables, rfids);
					}
					foreach (var item in rfids) {
						oLog.Add(string.Format(GetString("LayoutConversionLog.Variable.RemoveRFID"), item.Name));
					}
				}
			}

			// 「Both-Sided Printing」がない場合は、裏面のオブジェクトを削除
			if (bOldBothSide && !oNewPrinter.Device.BothSide) {
				// Unlike ConvertLayoutParameter, this path also resets the back print details.
				// Gaining both-sided support is not handled here.
				oDesignSettings.PrinterBothSide = false;
				oDesignSettings.BackPrintDetailSettings = new BackPrintDetailSettings();
				oDesignSettings.BackSettings.DesignObjects.Clear();
				StrLog = GetString("LayoutConversionLog.#12");
				oLog.Add(StrLog);
			}

			// 「Grid Setting（グリッド設定）」を置き換える
			if (bGridSetting) {
				oDesignSettings.FrontDisplaySettings.ItemSettings.ShowGrid(oNewPrinter.Design.GridInterval, oNewPrinter.Device.Dpm);
				oDesignSettings.BackDisplaySettings.ItemSettings.ShowGrid(oNewPrinter.Design.GridInterval, oNewPrinter.Device.Dpm);
			}

			// Object Design Data
			bool bDeleteRFIDObjectFront = false;
			bool bDeleteRFIDObjectBack = false;
			ConvertDesignObjects(oDesignSettings.FrontSettings.DesignObjects, nOldDpm, oNewPrinter, oFonts, GetString, oLog, oDesignSettings.DeviceType, oMLFile, out bDeleteRFIDObjectFront);
			ConvertDesignObjects(oDesignSettings.BackSettings.DesignObjects, nOldDpm, oNewPrinter, oFonts, GetString, oLog, oDesignSettings.DeviceType, oMLFile, out bDeleteRFIDObjectBack);
		}

		#endregion

		#region public static void ConvertTelriviaToColorLayout(string sLayoutFullPath, DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, PrinterSettings oNewPrinterSettings, string sNewPrinterDriverName, Fonts oFonts, InputSettings oInputSettings, bool bGridSetting, RecaptureMethodType oRecaptureMethod, Func<string, string> GetString, List<string> oLog)

		/// <summary>
		/// プリンタのMLレイアウトをPrinter Driverプリンタ切替後のレイアウトMLに変換する
		/// </summary>
		/// <param name="sLayoutFullPath">MLファイルパス</param>
		/// <param name="oDesignSettings">デザインオブジェクトデータ</param>
		/// <param name="nOldDpm">元レイアウトの解像度</param>
		/// <param name="bOldBothSide">元レイアウトが両面印刷かどうか</param>
		/// <param name="oNewPrinter">切替後のプリンタ情報</param>
		/// <param name="oNewPrinterSettings">切替後のプリンタドライバセッティング</param>
		/// <param name="sNewPrinterDriverName">切替後のプリンタドライバ名</param>
		/// <param name="oFonts">フォント情報</param>
		/// <param name="oInputSettings">入力設定</param>
		/// <param name="bGridSetting">グリッド設定</param>
		/// <param name="oRecaptureMethod">グラフィックの再取り込み方法</param>
		/// <param name="GetString">文言取得用関数</param>
		/// <param name="oLog">ログ</param>
		public static void ConvertTelriviaToColorLayout(string sLayoutFullPath, DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, PrinterSettings oNewPrinterSettings, string sNewPrinterDriverName, Fonts oFonts, InputSettings oInputSettings, bool bGridSetting, EnumRecaptureMethod oRecaptureMethod, Func<string, string> GetString, ArrayOfVariable oLocalVariables, MLFile oMLFile, out List<string> oLog) {
			// Steps in order: mark the layout as colour, pick the driver paper, turn label gaps
			// into margins, normalize display settings, rewrite barcode descriptions, run
			// ConvertPrinterDriverLayoutParameter, reload graphics, convert text fonts, blacken
			// colours, then redo multiple layouts.
			oLog = new List<string>();

			//解像度取得
			double dNewDpm = Math.Round(oNewPrinterSettings.DefaultPageSettings.PrinterResolution.X / 25.4, 2);

			// DeviceType must be set before the shared pass, because ConvertDesignObjects receives
			// oDesignSettings.DeviceType and applies the colour-printer rules from it.
			oDesignSettings.DeviceType = EnumDeviceType.ColorPrinter;
			if (oLog != null) {
				oLog.Add(string.Format(GetString("LayoutConversionLog.#C1")));
			}
			// Driver Name
			oDesignSettings.ColorPrinterSettings.DriverName = sNewPrinterDriverName;
			// Sensor Settings
			oDesignSettings.SheetSettings.SensorType = oNewPrinter.Design.DefaultSensor;

			// Printing Detail Settings
			// 余白を除いた用紙サイズ
			decimal dNewSheetHeight = oDesignSettings.SheetSettings.SheetHeight - oDesignSettings.PrintDetailSettings.MarginTop - oDesignSettings.PrintDetailSettings.MarginBottom;
			// Printable size before conversion (sheet minus current margins); passed later to
			// ConvertMultipleSizeRecalc as the old size.
			decimal dNewSheetWidth = oDesignSettings.SheetSettings.SheetWidth - oDesignSettings.PrintDetailSettings.MarginLeft - oDesignSettings.PrintDetailSettings.MarginRight;
			// ドライバ内にユーザー定義の用紙サイズがあるか探す
			bool bEnableDriverSelect = false;
			foreach (PaperSize oPaperSize in oNewPrinterSettings.PaperSizes) {
				if (oPaperSize.RawKind == 256) { // (256)user paper kind defined
					// The first paper size with raw kind 256 is taken; its name is logged and the
					// layout keeps its own sheet size.
					bEnableDriverSelect = true;
					oDesignSettings.ColorPrinterSettings.PaperKind = 256;
					if (oLog != null) {
						oLog.Add(string.Format(GetString("LayoutConversionLog.#C12"), oPaperSize.PaperName));
					}
					break;
				}
			}
			if (bEnableDriverSelect == false) {
				// Without such a paper size, the layout takes the driver's default paper through
				// UpdatePrinterDriver, and that paper's name is logged.
				oDesignSettings.UpdatePrinterDriver(oNewPrinterSettings, sNewPrinterDriverName, false);
				if (oLog != null) {
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C12"), oNewPrinterSettings.DefaultPageSettings.PaperSize.PaperName));
				}
			}

			// バリアブルフォーム設定は使わない
			bool bNewSensorTypeVariable = oDesignSettings.SheetSettings.IsVariableLabel;
			if (bNewSensorTypeVariable) {
				// Variable forms become normal forms. The flag is kept so relative-position
				// settings are reset near the end.
				oDesignSettings.SheetSettings.SheetTypeID = (int)EnumFormType.Normal;
			}

			// The paper source is copied from the driver default, and landscape is always turned
			// off.
			oDesignSettings.ColorPrinterSettings.PaperSourceKind = oNewPrinterSettings.DefaultPageSettings.PaperSource.RawKind;
			if (oDesignSettings.ColorPrinterSettings.LandScape == true) {
				oDesignSettings.ColorPrinterSettings.LandScape = false;
			}
			if (bEnableDriverSelect) {
				// 用紙サイズは切替前の値を維持させ
				// ラベルギャップを余白として扱う

				double dMarginTop = 0;
				double dMarginBottom = 0;
				double dMarginLeft = 0;
				double dMarginRight = 0;

				decimal dRasterHeight = oDesignSettings.SheetSettings.SheetHeight;
				decimal dRasterWidth = oDesignSettings.SheetSettings.SheetWidth;

				// A temporary PrinterSettings for the same printer, with a custom paper of the
				// layout size in hundredths of an inch rounded up, is queried for its printable
				// area. 100 mm is 3.937 in, which becomes 394.
				PrinterSettings oPrinterSettings = new PrinterSettings();
				oPrinterSettings.PrinterName = oNewPrinterSettings.PrinterName;
				oPrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(string.Empty, (int)Math.Ceiling(MmToInch(dRasterWidth) * 100), (int)Math.Ceiling(MmToInch(dRasterHeight) * 100));
				// If the printer settings are not valid, all margins stay 0 and the raster size is
				// unchanged.
				if (oPrinterSettings.IsValid) {
					System.Drawing.RectangleF oPrintableArea = oPrinterSettings.DefaultPageSettings.PrintableArea;
					// PrintableArea is in hundredths of an inch; its X and Y are the hard margins
					// the device cannot print.
					double dHard_MarginTop = InchToMm(oPrintableArea.Y / 100d);//物理的に印刷できないハードマージン
					double dHard_MarginLeft = InchToMm(oPrintableArea.X / 100d);//物理的に印刷できないハードマージン
					decimal dHard_PrintableAreaHeight = (decimal)InchToMm(oPrintableArea.Height / 100d); //ハード上の印刷可能領域縦幅
					decimal dHard_PrintableAreaWidth = (decimal)InchToMm(oPrintableArea.Width / 100d); //ハード上の印刷可能領域横幅

					// The top margin is half the old vertical label gap, but never below the hard
					// top margin. A 24-dot gap at 8 dpm is 3 mm, so the top is 1.5 mm unless the
					// hard margin is larger.
					dMarginTop = DotToMm(nOldDpm, oDesignSettings.PrintDetailSettings.LabelGapV) / 2;
					if (dMarginTop < dHard_MarginTop) {
						dMarginTop = dHard_MarginTop;
					}
					// The left margin is the whole left gap, raised to the hard left margin when
					// smaller.
					dMarginLeft = DotToMm(nOldDpm, oDesignSettings.PrintDetailSettings.LabelGapL);
					if (dMarginLeft < dHard_MarginLeft) {
						dMarginLeft = dHard_MarginLeft;
					}

					// Raster height is clipped to the printable height the driver reports.
					if (dRasterHeight > dHard_PrintableAreaHeight) {
						dRasterHeight = dHard_PrintableAreaHeight;
						dMarginBottom = 0;
					}
					// The bottom margin is what is left of the vertical gap after the top margin,
					// floored at 0. A 3 mm gap with a 1.5 mm top gives 1.5 mm; a 4 mm hard top
					// margin gives 0.
					dMarginBottom = Math.Max(0, DotToMm(nOldDpm, oDesignSettings.PrintDetailSettings.LabelGapV) - dMarginTop);
					
					if (dRasterWidth > dHard_PrintableAreaWidth) {
						dRasterWidth = dHard_PrintableAreaWidth;
						dMarginRight = 0;
					}
					// The right margin is the whole right gap, with no hard-margin check.
					dMarginRight = DotToMm(nOldDpm, oDesignSettings.PrintDetailSettings.LabelGapR); 
				}

				// Sheet size is raster plus margins, rounded to 0.1 mm: 100 + 1.5 + 1.5 gives
				// 103.0.
				oDesignSettings.SheetSettings.SheetHeight = Math.Round(dRasterHeight + (decimal)(dMarginTop + dMarginBottom), 1);
				oDesignSettings.SheetSettings.SheetWidth = Math.Round(dRasterWidth + (decimal)(dMarginLeft + dMarginRight), 1);

				// Each margin is rounded to 0.1 mm, stored and logged on its own.
				oDesignSettings.PrintDetailSettings.MarginTop = (decimal)Math.Round(dMarginTop, 1);
				if (oLog != null) {
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C2.Top"), oDesignSettings.PrintDetailSettings.MarginTop));
				}
				oDesignSettings.PrintDetailSettings.MarginBottom = (decimal)Math.Round(dMarginBottom, 1);
				if (oLog != null) {
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C2.Bottom"), oDesignSettings.PrintDetailSettings.MarginBottom));
				}
				oDesignSettings.PrintDetailSettings.MarginLeft = (decimal)Math.Round(dMarginLeft, 1);
				if (oLog != null) {
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C2.Left"), oDesignSettings.PrintDetailSettings.MarginLeft));
				}
				oDesignSettings.PrintDetailSettings.MarginRight = (decimal)Math.Round(dMarginRight, 1);
				if (oLog != null) {
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C2.Right"), oDesignSettings.PrintDetailSettings.MarginRight));
				}
			}

			// Form Settings
			if (oDesignSettings.CoordinateUnit == EnumCoordinateUnit.Dot) {
				oDesignSettings.CoordinateUnit = EnumCoordinateUnit.Mm;
			}

			// For colour layouts, dot coordinates switch to mm, the outside palette is collapsed
			// and the sheet rotation is reset to 0.
			if (oDesignSettings.FrontDisplaySettings.ItemSettings.OutsidePalleteVisibility != EnumOutsidePaletteVisibility.Collapsed) {
				oDesignSettings.FrontDisplaySettings.ItemSettings.OutsidePalleteVisibility = EnumOutsidePaletteVisibility.Collapsed;
			}
			if (oDesignSettings.FrontDisplaySettings.SheetRotation != EnumRotation.Rotation0) {
				oDesignSettings.FrontDisplaySettings.SheetRotation = EnumRotation.Rotation0;
			}

			// バーコードの説明文を変換する
			foreach (var oTargetBarcode in oDesignSettings.FrontSettings.DesignObjects.Where(oElement => oElement.ObjectType == EnumObjectType.Barcode)) {
				Barcode oBarcode = oTargetBarcode as Barcode;

				if (oBarcode != null) {
					// A guard-bar description loses its guard bar. The old description font name
					// is stored as a printer font in fresh default settings at the driver dpm. The
					// later shared pass then sees a colour layout and replaces that printer font.
					if (oBarcode.AddCharDescription == EnumAddCharDescription.GuardbarEnabled && oBarcode.CharDescriptionTypeSettings != null) {
						//バーコードの説明文にガード付きが設定されていた場合には、
						//ガードバー無しの説明文に変更する

						string strBackupFaceName = oBarcode.CharDescriptionTypeSettings.CharType;
						oBarcode.AddCharDescription = EnumAddCharDescription.GuardbarDisabled;
						oBarcode.CharDescriptionFontSettings = CharDescriptionFontSettings.CreateDefaultDataInstance(dNewDpm);
						oBarcode.CharDescriptionFontSettings.FontType = EnumFontType.Printer;
						oBarcode.CharDescriptionFontSettings.PrinterFontName = strBackupFaceName;

						if (oLog != null) {
							oLog.Add(string.Format(GetString("LayoutConversionLog.TelriviaToColor.Barcode.AddCharDescription.GuardbarEnabled"), oBarcode.Name));
						}
					} else if (oBarcode.AddCharDescription == EnumAddCharDescription.NoneGuardbarEnabled) {
						// NoneGuardbarEnabled becomes None, which drops the guard bar.
						oBarcode.AddCharDescription = EnumAddCharDescription.None;
						if (oLog != null) {
							oLog.Add(string.Format(GetString("LayoutConversionLog.TelriviaToColor.Barcode.AddCharDescription.NoneGuardbarEnabled"), oBarcode.Name));
						}
					}

					//バーコードの説明文(Windowsフォント(GDI)の場合)はWindowsフォントに変換する
					if (oBarcode.CharDescriptionFontSettings != null && oBarcode.CharDescriptionFontSettings.FontType == EnumFontType.Windows &&
						oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI == true) {

						// A GDI-based Windows description font is mapped to a WPF typeface by
						// family, bold and italic. Bold means a LOGFONT weight above the OpenType
						// weight of Normal (400).
						string strLogFaceName = string.Empty;
						bool bPrinterConvert = false;
						bool bWindowsFontBold = false;
						bool bIsWindowsFontItalic = false;
						bool bIsWindowsFontUnderLine = false;
						bool bIsWindowsFontStrikethrough = false;

						if (oBarcode.CharDescriptionFontSettings.WindowsGDILogFont != null) {
							try {
								strLogFaceName = oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName;
								bWindowsFontBold = ((int)oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfWeight > System.Windows.FontWeights.Normal.ToOpenTypeWeight() ? true : false);
								bIsWindowsFontItalic = oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfItalic;
								bIsWindowsFontUnderLine = oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfUnderline;
								bIsWindowsFontStrikethrough = oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfStrikeOut;

								// A null typeface or an exception both leave bPrinterConvert
								// false, which selects the design default typeface.
								TypeFaceItem oTypeFace = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(strLogFaceName, bWindowsFontBold, bIsWindowsFontItalic, false);
								if (oTypeFace == null) {
									bPrinterConvert = false;
								}
								else {
									oBarcode.CharDescriptionFontSettings.SetFont(
										oTypeFace.FontFamilyName,
										oTypeFace.FontFamilyNameCulture,
										oTypeFace.FontStyle,
										oTypeFace.FontWeight,
										oTypeFace.FontStretch,
										oTypeFace.Win32FamilyName,
										oTypeFace.Win32FamilyNameCulture,
										true);
									bPrinterConvert = true;
								}

							}
							catch {
								bPrinterConvert = false;
							}
						}
						if (bPrinterConvert) {
							if (oLog != null) {
								oLog.Add(string.Format(GetString("LayoutConversionLog.Barcode.WindowsFontGDISettings.ConvertWindowsFont"), oBarcode.Name));
							}
						}
						else {
							// 変換できない場合はデザイン標準のWindowsフォントにする
							WindowsFontTypeFaces oWindwsFonts = WindowsFontTypeFaces.GetInstance();
							TypeFaceItem oDefaultWindowsFont = oWindwsFonts.DesignTypeface;

							// The fallback keeps the settings' current bold and italic flags
							// rather than the values read from the LOGFONT.
							TypeFaceItem oTypeFace = oWindwsFonts.GetTypeFaceFromWin32Family(oDefaultWindowsFont.Win32FamilyName, oBarcode.CharDescriptionFontSettings.IsWindowsFontBold, oBarcode.CharDescriptionFontSettings.IsWindowsFontItalic, false);
							oBarcode.CharDescriptionFontSettings.SetFont(
								oTypeFace.FontFamilyName,
								oTypeFace.FontFamilyNameCulture,
								oTypeFace.FontStyle,
								oTypeFace.FontWeight,
								oTypeFace.FontStretch,
								oTypeFace.Win32FamilyName,
								oTypeFace.Win32FamilyNameCulture,
								true);

							if (oLog != null) {
								// The logged GDI face name is empty when there is no LOGFONT.
								string sFaceName = oBarcode.CharDescriptionFontSettings.WindowsGDILogFont == null ? "" : oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName;
								oLog.Add(string.Format(GetString("LayoutConversionLog.Barcode.WindowsFontGDISettings.ConvertWindowsFont"), oBarcode.Name));
								oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.AlternativeWindowsFont"), oBarcode.Name, sFaceName, oTypeFace.FontFamilyName));
							}
						}

						//書体切替後の属性設定
						if (bPrinterConvert) {
							//保持した値を再設定
							oBarcode.CharDescriptionFontSettings.IsWindowsFontBold = bWindowsFontBold;
							oBarcode.CharDescriptionFontSettings.IsWindowsFontItalic = bIsWindowsFontItalic;
							oBarcode.CharDescriptionFontSettings.IsWindowsFontUnderLine = bIsWindowsFontUnderLine;
							oBarcode.CharDescriptionFontSettings.IsWindowsFontStrikethrough = bIsWindowsFontStrikethrough;
						}

						// Cleared on both paths, so the description no longer counts as GDI.
						oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI = false;

					}
				}
			}	// foreach完了

			// 共通処理
			ConvertPrinterDriverLayoutParameter(oDesignSettings, nOldDpm, bOldBothSide, oNewPrinter, oNewPrinterSettings, oFonts, bGridSetting, GetString, oLocalVariables, true, oMLFile, ref oLog);

			// プリンタドライバに切り替えたときのグラフィック読み直し
			foreach (var oTargetGraphic in oDesignSettings.FrontSettings.DesignObjects.Where(oElement => oElement.ObjectType == EnumObjectType.Graphic)) {
				// Graphics are reloaded only when a recapture method is chosen; None leaves them
				// as is. FullColor maps to ConvertMethod None.
				Graphic oGraphic = oTargetGraphic as Graphic;

				if (oGraphic != null && oRecaptureMethod != EnumRecaptureMethod.None) {
					EnumConvertMethod oBackupConvertMethod = oGraphic.ConvertMethod;
					if (oRecaptureMethod == EnumRecaptureMethod.Simple) {
						oGraphic.ConvertMethod = EnumConvertMethod.Simple;
					} else if (oRecaptureMethod == EnumRecaptureMethod.HalfTone) {
						oGraphic.ConvertMethod = EnumConvertMethod.HalfTone;
					} else if (oRecaptureMethod == EnumRecaptureMethod.FullColor) {
						oGraphic.ConvertMethod = EnumConvertMethod.None;
					}

					if (oGraphic.GraphicType == EnumGraphicType.Paste) {
						string strImagePath = oGraphic.FileName;
						// 相対パスの場合は絶対パスに変換する
						if (System.IO.Path.IsPathRooted(strImagePath) == false) {
							// Relative image paths are resolved against the layout file's path.
							strImagePath = LibString.GetRootedPathFromBasePath(sLayoutFullPath, strImagePath);
						}
						bool bAdd = oGraphic.EntryMethod == EnumEntryMethod.Capture ? true : false;
						// When the reload fails, only captured graphics get their previous method
						// back and are logged; other entry methods keep the new method silently.
						if (oGraphic.UpdateGraphicData(strImagePath, bAdd) == false) {
							// 読み込みに失敗したら元の値に戻す
							if (oGraphic.EntryMethod == EnumEntryMethod.Capture) {
								oGraphic.ConvertMethod = oBackupConvertMethod;

								// ログ
								if (oLog != null) {
									oLog.Add(string.Format(GetString("LayoutConversionLog.#C13"), oGraphic.Name));
								}
							}
						}
					}
				}
			}

			foreach (var oTargetText in oDesignSettings.FrontSettings.DesignObjects.Where(oElement => oElement.ObjectType == EnumObjectType.Text)) {
				Text oText = oTargetText as Text;

				if (oText != null) {
					// エリアサイズ指定で枠線が実線以外の場合は線色を黒に初期化する
					if (oText.HasAreaDefinition == true && oText.BorderLineType != EnumBorderLineType.Solid) {
						// Text with an area definition and a non-solid border gets a black line
						// colour.
						oText.LineColor.Color = Colors.Black;
					}

					// Windowsフォントの非対応設定を解除する
					if (oText.FontType == EnumFontType.Windows && oText.FontTypeSettings is WindowsFontSettings) {
						WindowsFontSettings oWindowsFontSettings = oText.FontTypeSettings as WindowsFontSettings;
						if (oWindowsFontSettings != null) {
							// Sharp, ligature and right-to-left are turned off for colour layouts,
							// each logged on its own.
							if (oWindowsFontSettings.IsSharp) {
								oWindowsFontSettings.IsSharp = false;
								if (oLog != null) {
									oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontSettings.IsSharp"), oText.Name));
								}
							}
							if (oWindowsFontSettings.IsLigature) {
								oWindowsFontSettings.IsLigature = false;
								if (oLog != null) {
									oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontSettings.IsLigature"), oText.Name));
								}
							}
							if (oWindowsFontSettings.IsRightToLeft) {
								oWindowsFontSettings.IsRightToLeft = false;
								if (oLog != null) {
									oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontSettings.IsRightToLeft"), oText.Name));
								}
							}
						}
					}

					// Windowsフォント(GDI)をWindowsフォントに変換する
					if (oText.FontType == EnumFontType.WindowsGDI && oText.FontTypeSettings is WindowsFontGDISettings) {
						// GDI text is rebuilt as new Windows font settings. A leading '@' marks a
						// vertical face and is removed. Weights above 400 count as bold, and
						// non-zero LOGFONT bytes mean italic, underline or strike-out. Vertical
						// text gets 90 added to its angle, wrapping at 360, so 300 becomes 30.
						WindowsFontGDISettings oWindowsFontGDISettings = oText.FontTypeSettings as WindowsFontGDISettings;
						if (oWindowsFontGDISettings != null) {
							WindowsFontSettings oDestSettings = new WindowsFontSettings();
							string strFaceName = string.Empty;
							bool bTate = false;
							bool bPrinterConvert = false;
							bool bWindowsFontBold = false;
							bool bIsWindowsFontItalic = false;
							bool bIsWindowsFontUnderLine = false;
							bool bIsWindowsFontStrikethrough = false;
							bool bIsSharp = false;
							bool bIsLigature = false;

							try {
								// 縦書きフォントは先頭に「@」が付く
								strFaceName = oWindowsFontGDISettings.LFFaceName;
								if (strFaceName.StartsWith("@", StringComparison.Ordinal)) {
									bTate = true;
									strFaceName = strFaceName.Substring(1);
								}

								bWindowsFontBold = oWindowsFontGDISettings.LFWeight > System.Windows.FontWeights.Normal.ToOpenTypeWeight();
								bIsWindowsFontItalic = oWindowsFontGDISettings.LFItalic != 0;
								bIsWindowsFontUnderLine = oWindowsFontGDISettings.LFUnderline != 0;
								bIsWindowsFontStrikethrough = oWindowsFontGDISettings.LFStrikeOut != 0;

								TypeFaceItem oTypeFace = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(strFaceName, bWindowsFontBold, bIsWindowsFontItalic, false);
								if (oTypeFace == null) {
									bPrinterConvert = false;
								}
								else {
									oDestSettings.SetFont(
										oTypeFace.FontFamilyName,
										oTypeFace.FontFamilyNameCulture,
										oTypeFace.FontStyle,
										oTypeFace.FontWeight,
										oTypeFace.FontStretch,
										oTypeFace.Win32FamilyName,
										oTypeFace.Win32FamilyNameCulture,
										true);
									// The LOGFONT character set is carried over as the GDI
									// charset, only on success.
									oDestSettings.GdiCharSet = (EnumFontCharSetTypes)oWindowsFontGDISettings.LFCharSet;
									bPrinterConvert = true;
								}
							}
							catch {
								bPrinterConvert = false;
							}

							if (bPrinterConvert) {
								if (oLog != null) {
									oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.ConvertWindowsFont"), oText.Name));
								}
							}
							else {
								// 変換できない場合はデザイン標準のWindowsフォントにする
								WindowsFontTypeFaces oWindwsFonts = WindowsFontTypeFaces.GetInstance();
								TypeFaceItem oDefaultWindowsFont = oWindwsFonts.DesignTypeface;
								// The fallback reads bold and italic from oDestSettings, which at
								// this point have not been set from the LOGFONT.
								TypeFaceItem oTypeFace = oWindwsFonts.GetTypeFaceFromWin32Family(oDefaultWindowsFont.Win32FamilyName, oDestSettings.IsBold, oDestSettings.IsItalic, false);
								oDestSettings.SetFont(
									oTypeFace.FontFamilyName,
									oTypeFace.FontFamilyNameCulture,
									oTypeFace.FontStyle,
									oTypeFace.FontWeight,
									oTypeFace.FontStretch,
									oTypeFace.Win32FamilyName,
									oTypeFace.Win32FamilyNameCulture,
									true);

								if (oLog != null) {
									oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.ConvertWindowsFont"), oText.Name));
									oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.AlternativeWindowsFont"), oText.Name, oWindowsFontGDISettings.LFFaceName, oTypeFace.FontFamilyName));
								}
							}

							// Font Size
							oDestSettings.FontHeight = Math.Round(FontService.ToPointGDI(oWindowsFontGDISettings.LFHeight, true));
							// Auto Size
							oDestSettings.IsAutoFontWidth = oWindowsFontGDISettings.IsAutoFontWidth;
							// LOGFONT sizes are converted to points by FontService.ToPointGDI and
							// rounded to whole points. The width stays 0 when the width is
							// automatic.
							oDestSettings.FontWidth = 0;
							if (oWindowsFontGDISettings.IsAutoFontWidth == false) {
								oDestSettings.FontWidth = Math.Round(FontService.ToPointGDI(oWindowsFontGDISettings.LFWidth, true));
							}

							if (bPrinterConvert) {
								oDestSettings.IsBold = bWindowsFontBold;
								oDestSettings.IsItalic = bIsWindowsFontItalic;
								oDestSettings.IsUnderLine = bIsWindowsFontUnderLine;
								oDestSettings.IsStrikethrough = bIsWindowsFontStrikethrough;
							}

							// Angle
							oDestSettings.Angle = bTate ? (oWindowsFontGDISettings.Angle + 90 >= 360 ? oWindowsFontGDISettings.Angle + 90 - 360 : oWindowsFontGDISettings.Angle + 90) : oWindowsFontGDISettings.Angle;
							// Vertical
							oDestSettings.IsVertical = bTate;
							// Sharp
							oDestSettings.IsSharp = bIsSharp;
							// Ligature
							oDestSettings.IsLigature = bIsLigature;
							// Line Feed
							oDestSettings.IsLineFeed = oWindowsFontGDISettings.IsLineFeed;
							// Fixed Pitch
							oDestSettings.FixedPitch = 0;
							// Line Feed Pitch
							oDestSettings.LineFeedPitch = oWindowsFontGDISettings.LineFeedPitch;
							oDestSettings.LineFeedCharLength = oWindowsFontGDISettings.LineFeedCharLength;
							oDestSettings.LineFeedSymbol = string.Empty;
							oDestSettings.LineFeedableSymbol = string.Empty;

							// Only now does the text switch to the Windows type, with the newly
							// built settings replacing the GDI ones.
							oText.FontType = EnumFontType.Windows;
							oText.FontTypeSettings = oDestSettings;
						}
					}
				}
			}

			//印刷色が黒以外のオブジェクトを黒に上書きする
			foreach (var item in oDesignSettings.FrontSettings.DesignObjects.Where(oElement => oElement.PrintColor != EnumPrintColor.Black)) {

				// Only text, lines, rectangles, triangles, circles and tables are forced to black;
				// other object types keep their print colour.
				switch (item.ObjectType) {
					case EnumObjectType.Text:
					case EnumObjectType.Line:
					case EnumObjectType.Rectangle:
					case EnumObjectType.Triangle:
					case EnumObjectType.Circle:
					case EnumObjectType.Table:
						item.PrintColor = EnumPrintColor.Black;
						if (oLog != null) {
							oLog.Add(string.Format(GetString("LayoutConversionLog.#15"), item.Name));
						}
						break;
				}
			}

			// Relative-position settings are reset for layouts that were variable forms before the
			// switch.
			if (bNewSensorTypeVariable == true) {
				// バリアブルの場合は相対位置設定を初期化する
				oDesignSettings.FrontSettings.DesignObjects.InitRelativeSettings();

			}

			// Multiple Size Recalcの再計算
			ConvertMultipleSizeRecalc(oDesignSettings, dNewSheetWidth, dNewSheetHeight, dNewDpm, GetString, ref oLog);

			// Multipleの用紙サイズ再設定
			SetMultipleSheetSize(oDesignSettings, dNewDpm, GetString, ref oLog);
		}

		#endregion

		#region public static void ConvertColorToTelriviaLayout(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, Fonts oFonts, InputSettings oInputSettings, bool bGridSetting, Func<string, string> GetString, List<string> oLog)

		/// <summary>
		/// Converts a colour driver-printer layout back to a Telrivia-printer layout. It removes
		/// margins from the sheet, runs ConvertLayoutParameter, binarises full-colour graphics and
		/// recomputes multiple-layout sizes. oLog is always a new list.
		/// </summary>
		public static void ConvertColorToTelriviaLayout(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, Fonts oFonts, InputSettings oInputSettings, bool bGridSetting, Func<string, string> GetString, ArrayOfVariable oLocalVariables, MLFile oMLFile, out List<string> oLog) {
			oLog = new List<string>();

			// Printing Detail Settings
			// 余白を除いた用紙サイズ
			decimal dNewSheetHeight = oDesignSettings.SheetSettings.SheetHeight - oDesignSettings.PrintDetailSettings.MarginTop - oDesignSettings.PrintDetailSettings.MarginBottom;
			// Old printable size, measured before the margins are removed below; passed to
			// ConvertMultipleSizeRecalc as the old size.
			decimal dNewSheetWidth = oDesignSettings.SheetSettings.SheetWidth - oDesignSettings.PrintDetailSettings.MarginLeft - oDesignSettings.PrintDetailSettings.MarginRight;

			//device
			oDesignSettings.DeviceType = EnumDeviceType.TelriviaPrinter;

			//log
			if (oLog != null) {
				oLog.Add(string.Format(GetString("LayoutConversionLog.#C10")));
			}
			// A density change is logged with both densities as rounded dpi: 11.81 dpm shows as
			// 300.
			if (nOldDpm > 0 && nOldDpm != oNewPrinter.Device.Dpm) {
				oLog.Add(string.Format(GetString("LayoutConversionLog.#41"), Math.Round(nOldDpm * 25.4), Math.Round(oNewPrinter.Device.Dpm * 25.4)));
			}

			// 余白を除いたサイズを用紙サイズにする
			oDesignSettings.SheetSettings.SheetHeight = Math.Round(oDesignSettings.SheetSettings.SheetHeight - oDesignSettings.PrintDetailSettings.MarginTop - oDesignSettings.PrintDetailSettings.MarginBottom, 1);
			// The margins are removed from the sheet size, which is rounded to 0.1 mm; the margin
			// values themselves are left unchanged.
			oDesignSettings.SheetSettings.SheetWidth = Math.Round(oDesignSettings.SheetSettings.SheetWidth - oDesignSettings.PrintDetailSettings.MarginLeft - oDesignSettings.PrintDetailSettings.MarginRight, 1);

			// レイアウト設定を切替先プリンタに合わせて置き換える
			ConvertLayoutParameter(oDesignSettings, nOldDpm, bOldBothSide, oNewPrinter, oFonts, oInputSettings, false, bGridSetting, GetString, oLocalVariables, true, oMLFile, ref oLog);
			// Graphic／Photo
			foreach (var item in oDesignSettings.FrontSettings.DesignObjects.Where(oElement => oElement.ObjectType == EnumObjectType.Graphic)) {

				Graphic oGraphic = item as Graphic;
				// Called after ConvertLayoutParameter, which got bCanSpeedDepth false. Full-colour
				// graphics switch to Simple, and captured pasted images are binarised now at
				// threshold 128 from their stored 32-bit pixels.
				if (oGraphic != null && oGraphic.ConvertMethod == EnumConvertMethod.None) {
					//フルカラーはSimple二値化にする
					oGraphic.ConvertMethod =  EnumConvertMethod.Simple;

					// 現在の画像を二値化する
					if (oGraphic.GraphicType == EnumGraphicType.Paste && oGraphic.EntryMethod == EnumEntryMethod.Capture) {
						BitmapSource oBitmapSource = LibImage.GetBitmapSourceFrom32bppPixels(oGraphic.PastePixelWidth, oGraphic.PastePixelHeight, oGraphic.GraphicData, true);
						oGraphic.GraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapSource, 128);
					}

					//ログ
					if (oLog != null) {
						oLog.Add(string.Format(GetString("LayoutConversionLog.#C11"), item.Name));
					}
				}
			}

			// Multiple Size Recalcの再計算
			ConvertMultipleSizeRecalc(oDesignSettings, dNewSheetWidth, dNewSheetHeight, oNewPrinter.Device.Dpm, GetString, ref oLog);

			// Multipleの用紙サイズ再設定
			SetMultipleSheetSize(oDesignSettings, oNewPrinter.Device.Dpm, GetString, ref oLog);
		}

		#endregion

		#region public static void ConvertWindowsFont(DesignSettings oDesignSettings, ConvertWindowsFontType eConvertWindowsFont, Func<string, string> GetString, List<string> oLog)

		/// <summary>
		/// Converts front text fonts and barcode description fonts between GDI and WPF Windows
		/// settings in the direction given. Colour-printer layouts are skipped with a warning.
		/// lstFontNotFound is shared across calls, so a face already not found is not looked up
		/// again for the same key.
		/// </summary>
		public static void ConvertWindowsFont(DesignSettings oDesignSettings, EnumConvertWindowsFont eConvertWindowsFont, Func<string, string> GetString, out List<string> oLog, ref List<string> lstFontNotFound, MLFile oMLFile) 
		{
			oLog = new List<string>();

			//カラープリンタは変換対象外なのでログを出して終了する
			if (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter) {
				if (oLog != null) {
					oLog.Add(string.Format(GetString("Message.W_ColorPrinterWindowsFontConvert")));
				}
				return;
			}

			// Object Design Data
			foreach (var item in oDesignSettings.FrontSettings.DesignObjects.Where(oElement => oElement.ObjectType == EnumObjectType.Text)) {
				Text oText = item as Text;
				if (oText != null) {
					// エリアサイズ指定で枠線が実線以外の場合は線色を黒に初期化する
					if (oText.HasAreaDefinition == true && oText.BorderLineType != EnumBorderLineType.Solid) {
						// The same border-colour reset as in the colour conversion, applied in
						// either direction.
						oText.LineColor.Color = Colors.Black;
					}

					if (eConvertWindowsFont == EnumConvertWindowsFont.GDItoWPF) {
						if (oText.FontType == EnumFontType.WindowsGDI && oText.FontTypeSettings is WindowsFontGDISettings) {
							// WindowsFontGDISettings -> WindowsFontSettings
							WindowsFontSettings oWindowsFontSettings = new WindowsFontSettings();
							// Passes true for bIsPrinterConvert and bIgnoreDpiSetting, so messages
							// use the layout-conversion wording.
							ConvetGDItoWPFFontSetting(true, true, GetString, oText, ref oWindowsFontSettings, ref oLog, ref lstFontNotFound);

							oText.FontType = EnumFontType.Windows;
							oText.FontTypeSettings = oWindowsFontSettings;
						}
					}
					else {
						if (eConvertWindowsFont == EnumConvertWindowsFont.WPFtoGDI) {
							if (oText.FontType == EnumFontType.Windows && oText.FontTypeSettings is WindowsFontSettings) {
								// WindowsFontSettings -> WindowsFontGDISettings
								WindowsFontGDISettings oWindowsFontGDISettings = new WindowsFontGDISettings();
								ConvetWPFtoGDIFontSetting(true, true, GetString, oText, ref oWindowsFontGDISettings, ref oLog, ref lstFontNotFound);

								// GDI text loses its area definition before it takes the converted
								// settings.
								oText.HasAreaDefinition = false;	// #38616
								oText.FontType = EnumFontType.WindowsGDI;
								oText.FontTypeSettings = oWindowsFontGDISettings;
							}
						}
					}
				}
			}

			// Object Design Data - Barcode
			foreach (var item in oDesignSettings.FrontSettings.DesignObjects.Where(oElement => oElement.ObjectType == EnumObjectType.Barcode)) {
				Barcode oBarcode = item as Barcode;
				if (oBarcode != null) {
					// バーコードの説明文 - 文字設定
					if (oBarcode.AddCharDescription == EnumAddCharDescription.Exist || oBarcode.AddCharDescription == EnumAddCharDescription.GuardbarDisabled) {
						CharDescriptionFontSettings oFontSettings = oBarcode.CharDescriptionFontSettings;
						EnumFontType eFontType = oFontSettings.FontType;
						bool bIsWindowsFontGDI = oFontSettings.IsWindowsFontGDI;

						if (eFontType != EnumFontType.Printer) {
							// For descriptions only the GDI flag toggles. The WPF-to-GDI direction
							// also needs the file to report creator MLV6 and version 2 or later,
							// and then builds a fresh LOGFONT.
							if (eConvertWindowsFont == EnumConvertWindowsFont.GDItoWPF && eFontType == EnumFontType.Windows && bIsWindowsFontGDI == true) {									//WindowsFontGDI -> WindowsFont
								oFontSettings.FontType = EnumFontType.Windows;
								oFontSettings.IsWindowsFontGDI = false;
							} else if (eConvertWindowsFont == EnumConvertWindowsFont.WPFtoGDI && eFontType == EnumFontType.Windows && bIsWindowsFontGDI == false &&
									oMLFile.CreatorProductName == "MLV6" && oMLFile.MLFileVersion >= 2) {															//WindowsFont -> WindowsFontGDI
								oFontSettings.FontType = EnumFontType.Windows;
								oFontSettings.IsWindowsFontGDI = true;
								oFontSettings.InitializeWindowsGDILogFont();
							}
						}
					}
				}
			}
		}

		#endregion

		#region public static void ConvetGDItoWPFFontSetting(bool bIsPrinterConvert, bool bIgnoreDpiSetting, Func<string, string> GetString, Text oSrcText, ref WindowsFontSettings oDestSettings, ref List<string> oLog)
		//WindowsFontGDISettingsからWindowsFontSettingsへ変換する
		public static void ConvetGDItoWPFFontSetting(bool bIsPrinterConvert, bool bIgnoreDpiSetting, Func<string, string> GetString, Text oSrcText, ref WindowsFontSettings oDestSettings, ref List<string> oLog, ref List<string> lstFontNotFound) {

			// 文字
			if (oSrcText.FontTypeSettings is WindowsFontGDISettings) {
				// WindowsFontGDISettings -> WindowsFontSettings
				WindowsFontGDISettings oWindowsFontGDISettings = oSrcText.FontTypeSettings as WindowsFontGDISettings;

				// Fills oDestSettings from the text's GDI settings. The face is looked up by name,
				// bold and italic; on failure the design default typeface is used and a message is
				// logged. Sizes are copied, then fixed values are set for the WPF-only options.
				// Vertical text gets 90 added to its angle, wrapping at 360, so 300 becomes 30.
				string strFaceName = string.Empty;
				string strKey = string.Empty;
				bool bPrinterConvert = false;
				bool bTate = false;

				bool bWindowsFontBold = false;
				bool bIsWindowsFontItalic = false;
				bool bIsWindowsFontUnderLine = false;
				bool bIsWindowsFontStrikethrough = false;

				try {
					// 縦書きフォントは先頭に「@」が付く
					strFaceName = oWindowsFontGDISettings.FontName;
					if (strFaceName.StartsWith("@", StringComparison.Ordinal)) {
						bTate = true;
						strFaceName = strFaceName.Substring(1);
					}

					bWindowsFontBold = oWindowsFontGDISettings.IsBold;
					bIsWindowsFontItalic = oWindowsFontGDISettings.IsItalic;
					bIsWindowsFontUnderLine = oWindowsFontGDISettings.IsUnderLine;
					bIsWindowsFontStrikethrough = oWindowsFontGDISettings.IsStrikethrough;

					TypeFaceItem oTypeFace = null;

					// Cache key is face name + font type + bold + italic, so a bold, non-italic
					// face ends in "TrueFalse". A key already in lstFontNotFound skips the lookup
					// and goes straight to the default.
					strKey = strFaceName + oSrcText.FontType.ToString() + bWindowsFontBold.ToString() + bIsWindowsFontItalic.ToString();

					//見つからなかったフォントは問い合わせない
					if (lstFontNotFound.Contains(strKey) == false) {
						oTypeFace = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(strFaceName, bWindowsFontBold, bIsWindowsFontItalic, false);
					}
					if (oTypeFace == null) {
						bPrinterConvert = false;
						// Missing keys are recorded only once, and an empty key is never stored.
						if (lstFontNotFound.Contains(strKey) == false && string.IsNullOrEmpty(strKey) == false) {
							lstFontNotFound.Add(strKey);
						}
					}
					else {
						// フォント情報をセット
						oDestSettings.SetFont(
							oTypeFace.FontFamilyName,
							oTypeFace.FontFamilyNameCulture,
							oTypeFace.FontStyle,
							oTypeFace.FontWeight,
							oTypeFace.FontStretch,
							oTypeFace.Win32FamilyName,
							oTypeFace.Win32FamilyNameCulture,
							true);
						oDestSettings.GdiCharSet = (EnumFontCharSetTypes)oWindowsFontGDISettings.LFCharSet;
						// 変換成功
						bPrinterConvert = true;
					}

				}
				catch {
					// 変換失敗
					bPrinterConvert = false;
					if (lstFontNotFound.Contains(strKey) == false && string.IsNullOrEmpty(strKey) == false) {
						lstFontNotFound.Add(strKey);
					}
				}

				if (bPrinterConvert == false) {
					// 変換できない場合はデザイン標準のWindowsフォントにする
					WindowsFontTypeFaces oWindwsFonts = WindowsFontTypeFaces.GetInstance();
					TypeFaceItem oDefaultWindowsFont = oWindwsFonts.DesignTypeface;

					// The fallback keeps whatever bold and italic the destination settings already
					// hold.
					TypeFaceItem oTypeFace = oWindwsFonts.GetTypeFaceFromWin32Family(oDefaultWindowsFont.Win32FamilyName, oDestSettings.IsBold, oDestSettings.IsItalic, false);
					oDestSettings.SetFont(
						oTypeFace.FontFamilyName,
						oTypeFace.FontFamilyNameCulture,
						oTypeFace.FontStyle,
						oTypeFace.FontWeight,
						oTypeFace.FontStretch,
						oTypeFace.Win32FamilyName,
						oTypeFace.Win32FamilyNameCulture,
						true);

					// bIsPrinterConvert picks the layout-conversion wording; false picks the
					// default-font message used outside printer switching.
					if (bIsPrinterConvert) {
						oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.AlternativeWindowsFont"), oSrcText.Name, oWindowsFontGDISettings.LFFaceName, oTypeFace.FontFamilyName));
					}
					else {
						oLog.Add(string.Format(GetString("ChangeDefaultFont.Message"), oSrcText.Name, oWindowsFontGDISettings.LFFaceName, oTypeFace.FontFamilyName));
					}
				}

				// Font Size
				oDestSettings.FontHeight = oWindowsFontGDISettings.FontHeight;
				// Auto Size
				oDestSettings.IsAutoFontWidth = oWindowsFontGDISettings.IsAutoFontWidth;
				// Height and width are copied from the GDI settings' own FontHeight and FontWidth,
				// with no conversion from LOGFONT units here. A width of 0 stands for automatic.
				oDestSettings.FontWidth = 0;
				if (oWindowsFontGDISettings.IsAutoFontWidth == false) {
					oDestSettings.FontWidth = oWindowsFontGDISettings.FontWidth;
				}

				// Bold, Italic, Underline, Strikethrough
				if (bPrinterConvert) {
					// Style flags are copied only on success; on fallback the style set by SetFont
					// for the default typeface stays.
					oDestSettings.IsBold = bWindowsFontBold;
					oDestSettings.IsItalic = bIsWindowsFontItalic;
					oDestSettings.IsUnderLine = bIsWindowsFontUnderLine;
					oDestSettings.IsStrikethrough = bIsWindowsFontStrikethrough;
				}

				// Vertical
				oDestSettings.IsVertical = bTate;
				// Line Feed
				oDestSettings.IsLineFeed = oWindowsFontGDISettings.IsLineFeed;

				// Sharp
				oDestSettings.IsSharp = false;
				// Ligature
				oDestSettings.IsLigature = false;
				// 右から左
				oDestSettings.IsRightToLeft = false;

				// Dpi Awareness
				oDestSettings.IsDpiAwareness = true;

				// Fixed Pitch
				oDestSettings.FixedPitch = 0;

				// Line Feed Pitch
				oDestSettings.LineFeedPitch = oWindowsFontGDISettings.LineFeedPitch;
				// Border
				oDestSettings.LineFeedCharLength = oWindowsFontGDISettings.LineFeedCharLength;

				// Line Feed Pitch - Symbol
				oDestSettings.LineFeedSymbol = string.Empty;
				// Line Feed Pitch - LineFeedable Symbol
				oDestSettings.LineFeedableSymbol = string.Empty;

				// Angle
				oDestSettings.Angle = bTate ? (oWindowsFontGDISettings.Angle + 90 >= 360 ? oWindowsFontGDISettings.Angle + 90 - 360 : oWindowsFontGDISettings.Angle + 90) : oWindowsFontGDISettings.Angle;
			}
		}
		#endregion

		#region public static void ConvetWPFtoGDIFontSetting(bool bIsPrinterConvert, bool bIgnoreDpiSetting, Func<string, string> GetString, Text oText, ref WindowsFontGDISettings oGdiFontSettings, ref List<string> oLog)
		/// <summary>
		/// Reverse of the method above: fills GDI settings, including raw LOGFONT fields, from the
		/// text's WPF settings. It logs anything GDI cannot represent and any unsupported character
		/// set.
		/// </summary>
		public static void ConvetWPFtoGDIFontSetting(bool bIsPrinterConvert, bool bIgnoreDpiSetting, Func<string, string> GetString, Text oSrcText, ref WindowsFontGDISettings oDestSettings, ref List<string> oLog, ref List<string> lstFontNotFound) {
			// 文字
			if (oSrcText.FontTypeSettings is WindowsFontSettings) {
				// WindowsFontSettings -> WindowsFontGDISettings
				WindowsFontSettings oWindowsFontSettings = oSrcText.FontTypeSettings as WindowsFontSettings;

				// The face comes from Win32FamilyName with '@' put in front for vertical text.
				// Vertical text subtracts 90 from its angle, wrapping below 0, so 30 becomes 300.
				string strFaceName = string.Empty;
				string strKey = string.Empty;
				bool bTate = false;
				bool bPrinterConvert = false;

				bool bWindowsFontBold = false;
				bool bIsWindowsFontItalic = false;
				bool bIsWindowsFontUnderLine = false;
				bool bIsWindowsFontStrikethrough = false;

				try {
					// 縦書きフォントは先頭に「@」を付ける
					strFaceName = oWindowsFontSettings.Win32FamilyName;
					if (oWindowsFontSettings.IsVertical == true) {
						strFaceName = strFaceName.Insert(0, "@");
						bTate = true;
					}

					bWindowsFontBold = oWindowsFontSettings.IsBold;
					bIsWindowsFontItalic = oWindowsFontSettings.IsItalic;
					bIsWindowsFontUnderLine = oWindowsFontSettings.IsUnderLine;
					bIsWindowsFontStrikethrough = oWindowsFontSettings.IsStrikethrough;

					// The key here is face name plus font type only; bold and italic are not part
					// of it.
					strKey = strFaceName + oSrcText.FontType.ToString();
					if (lstFontNotFound.Contains(strKey) == false) {
						// Vertical fonts are looked up with the '@' prefix in the GDI font data.
						if (WindowsFontGDIFontData.GetInstance().FontData.ContainsKey(strFaceName)) {
							oDestSettings.SetFont(strFaceName, string.Empty, (bIsWindowsFontItalic ? FontStyles.Italic : FontStyles.Normal), oWindowsFontSettings.Weight);
							bPrinterConvert = true;
						} else {
							// A locale-specific name that IsExistLocaleFontName knows is replaced
							// by its mapping from GetDictFontConvert.
							if (FontService.IsExistLocaleFontName(strFaceName)) {
								var DictWindowsFontExchange = FontService.GetDictFontConvert();
								string strNewFont = DictWindowsFontExchange[strFaceName];
								oDestSettings.SetFont(strNewFont, string.Empty, (bIsWindowsFontItalic ? FontStyles.Italic : FontStyles.Normal), oWindowsFontSettings.Weight);
								bPrinterConvert = true;
							} else {
								//存在しないフォントは一度だけ記録する
								if (lstFontNotFound.Contains(strKey) == false && string.IsNullOrEmpty(strKey) == false) {
									lstFontNotFound.Add(strKey);
								}
							}
						}
					}
				}
				catch {
					// 変換失敗
					bPrinterConvert = false;
					if (lstFontNotFound.Contains(strKey) == false && string.IsNullOrEmpty(strKey) == false) {
						lstFontNotFound.Add(strKey);
					}
				}

				if (bPrinterConvert == false) {
					// 変換できない場合はデザイン標準のWindowsフォントにする
					WindowsFontTypeFaces oWindwsFonts = WindowsFontTypeFaces.GetInstance();
					TypeFaceItem oDefaultWindowsFont = oWindwsFonts.DesignTypeface;

					TypeFaceItem oTypeFace = oWindwsFonts.GetTypeFaceFromWin32Family(oDefaultWindowsFont.Win32FamilyName, oWindowsFontSettings.IsBold, oWindowsFontSettings.IsItalic, false);
					oDestSettings.SetFont(oTypeFace.FontFamilyName, oTypeFace.FontFamilyNameCulture, oTypeFace.FontStyle, oTypeFace.FontWeight);
					// strFaceName becomes the default family name, so the charset check and
					// LFFaceName below use the substitute.
					strFaceName = oTypeFace.FontFamilyName;
					if (bIsPrinterConvert && oLog != null) {
						oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.AlternativeWindowsFont"), oSrcText.Name, oWindowsFontSettings.Win32FamilyName, oTypeFace.FontFamilyName));
					}
					else {
						oLog.Add(string.Format(GetString("ChangeDefaultFont.Message"), oSrcText.Name, oWindowsFontSettings.Win32FamilyName, oTypeFace.FontFamilyName));
					}
				}
				// Font Size
				oDestSettings.FontHeight = oWindowsFontSettings.FontHeight;
				// Auto Size
				oDestSettings.IsAutoFontWidth = oWindowsFontSettings.IsAutoFontWidth;
				oDestSettings.FontWidth = 0;
				if (oWindowsFontSettings.IsAutoFontWidth == false) {
					oDestSettings.FontWidth = oWindowsFontSettings.FontWidth;
				}

				// Bold
				oDestSettings.IsBold = bWindowsFontBold;
				// Italic
				oDestSettings.IsItalic = bIsWindowsFontItalic;

				// アンダーライン
				oDestSettings.IsUnderLine = bIsWindowsFontUnderLine;
				// 取り消し線
				oDestSettings.IsStrikethrough = bIsWindowsFontStrikethrough;

				// Line Feed
				oDestSettings.IsLineFeed = oWindowsFontSettings.IsLineFeed;

				// Fixed Pitch
				oDestSettings.FixedPitch = 0;

				// Line Feed Pitch
				oDestSettings.LineFeedPitch = oWindowsFontSettings.LineFeedPitch;
				// Border
				oDestSettings.LineFeedCharLength = oWindowsFontSettings.LineFeedCharLength;

				// Angle
				oDestSettings.Angle = bTate ? (oWindowsFontSettings.Angle - 90 < 0 ? oWindowsFontSettings.Angle - 90 + 360 : oWindowsFontSettings.Angle - 90) : oWindowsFontSettings.Angle;

				oDestSettings.IsCompatibility = false;

				// IsSupportCharset also returns the matched font's data, whose LOGFONT supplies
				// the escapement, precision and pitch fields below.
				bool bIsCharsetSupported = FontService.IsSupportCharset(strFaceName, (byte)oWindowsFontSettings.GdiCharSet, out GDI32.FontData oFontData);
				if (bIsCharsetSupported == false) {
					// 文字セットが対応していない場合はログを出す
					var strSetName = DisplayStringAttributeDesign.CreateStringsForEnum(typeof(EnumFontCharSetTypes), oWindowsFontSettings.GdiCharSet);

					if (bIsPrinterConvert && oLog != null) {
						oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.ChangeCharSet"), oSrcText.Name, strSetName));
					} else {
						oLog.Add(string.Format(GetString("ChangeCharSet.Message"), oSrcText.Name, strSetName));
					}
				}

				// Height
				int nLFHeight = (int)(Math.Round(FontService.ToDotGDI(oWindowsFontSettings.FontHeight, bIgnoreDpiSetting), 0, MidpointRounding.AwayFromZero) * -1);
				// Width
				int nLFWidth = 0;
				// GdiCharSet (DEFAULT_CHARSET)
				byte nLFCharSet = 1;

				if (oWindowsFontSettings.IsAutoFontWidth == false) {
					nLFWidth = (int)Math.Round(FontService.ToDotGDI(oWindowsFontSettings.FontWidth, bIgnoreDpiSetting), 0, MidpointRounding.AwayFromZero);
					if (bIsCharsetSupported) {
						nLFCharSet = (byte)oWindowsFontSettings.GdiCharSet;
					}
				}

				// Height
				oDestSettings.LFHeight = nLFHeight;
				// Width
				oDestSettings.LFWidth = nLFWidth;
				// Weight
				oDestSettings.LFWeight = oWindowsFontSettings.Weight;
				// Italic
				oDestSettings.LFItalic = (byte)(bIsWindowsFontItalic ? 1 : 0);
				// Underline
				oDestSettings.LFUnderline = (byte)(bIsWindowsFontUnderLine ? 1 : 0);
				// StrikeOut
				oDestSettings.LFStrikeOut = (byte)(bIsWindowsFontStrikethrough ? 1 : 0);
				// GdiCharSet
				oDestSettings.LFCharSet = nLFCharSet;
				// Escapement, Orientation, OutPrecision, ClipPrecision, Quality, PitchAndFamily
				if (oFontData.LogFont.elfLogFont != null) {
					// Escapement, orientation, precision, quality and pitch come from the matched
					// font's LOGFONT when present; otherwise fixed stroke and draft values are
					// used.
					oDestSettings.LFEscapement = oFontData.LogFont.elfLogFont.lfEscapement;
					oDestSettings.LFOrientation = oFontData.LogFont.elfLogFont.lfOrientation;
					oDestSettings.LFOutPrecision = (byte)oFontData.LogFont.elfLogFont.lfOutPrecision;
					oDestSettings.LFClipPrecision = (byte)oFontData.LogFont.elfLogFont.lfClipPrecision;
					oDestSettings.LFQuality = (byte)oFontData.LogFont.elfLogFont.lfQuality;
					oDestSettings.LFPitchAndFamily = (byte)oFontData.LogFont.elfLogFont.lfPitchAndFamily;
				} else {
					oDestSettings.LFEscapement = 0;
					oDestSettings.LFOrientation = 0;
					oDestSettings.LFOutPrecision = 3;		// OUT_STROKE_PRECIS
					oDestSettings.LFClipPrecision = 2;		// CLIP_STROKE_PRECIS
					oDestSettings.LFQuality = 1;			// DRAFT_QUALITY
					oDestSettings.LFPitchAndFamily = 0;		// DEFAULT_PITCH
				}
				// Face Name
				oDestSettings.LFFaceName = strFaceName;

				// Settings GDI cannot represent are joined into one message, with a separator
				// before each item after the first: fixed pitch, line-feed symbols and area
				// definition.
				StringBuilder oLogBuilder = new StringBuilder();

				// GDIで扱えない設定をログに出す
				if (oWindowsFontSettings.FixedPitch != 0) {
					if (bIsPrinterConvert) {
						oLogBuilder.Append(string.Format(GetString("LayoutConversionLog.FixedPitch")));
					} else {
						oLogBuilder.Append(string.Format(GetString("ChangeFont.FixedPitch")));
					}
				}
				if (string.IsNullOrEmpty(oWindowsFontSettings.LineFeedSymbol) == false) {
					if (bIsPrinterConvert) {
						if (oLogBuilder.Length != 0) {
							oLogBuilder.Append(string.Format(GetString("LayoutConversionLog.Separator")));
						}
						oLogBuilder.Append(string.Format(GetString("LayoutConversionLog.LineFeedSymbol")));
					} else {
						if (oLogBuilder.Length != 0) {
							oLogBuilder.Append(string.Format(GetString("ChangeFont.Separator")));
						}
						oLogBuilder.Append(string.Format(GetString("ChangeFont.LineFeedSymbol")));
					}
				}
				if (string.IsNullOrEmpty(oWindowsFontSettings.LineFeedableSymbol) == false) {
					if (bIsPrinterConvert) {
						if (oLogBuilder.Length != 0) {
							oLogBuilder.Append(string.Format(GetString("LayoutConversionLog.Separator")));
						}
						oLogBuilder.Append(string.Format(GetString("LayoutConversionLog.LineFeedableSymbol")));
					} else {
						if (oLogBuilder.Length != 0) {
							oLogBuilder.Append(string.Format(GetString("ChangeFont.Separator")));
						}
						oLogBuilder.Append(string.Format(GetString("ChangeFont.LineFeedableSymbol")));
					}
				}
				if (oSrcText.HasAreaDefinition) {
					if (bIsPrinterConvert) {
						if (oLogBuilder.Length != 0) {
							oLogBuilder.Append(string.Format(GetString("LayoutConversionLog.Separator")));
						}
						oLogBuilder.Append(string.Format(GetString("LayoutConversionLog.HasAreaDefinition")));
					} else {
						if (oLogBuilder.Length != 0) {
							oLogBuilder.Append(string.Format(GetString("ChangeFont.Separator")));
						}
						oLogBuilder.Append(string.Format(GetString("ChangeFont.HasAreaDefinition")));
					}
				}
				// The combined message is logged only when at least one item was collected.
				if (oLogBuilder.Length != 0) {
					if (bIsPrinterConvert) {
						oLog.Add(string.Format(GetString("LayoutConversionLog.Text.WindowsFontGDISettings.ChangeWPFToGDIFont"), oSrcText.Name, oLogBuilder.ToString()));
					} else {
						oLog.Add(string.Format(GetString("ChangeWPFToGDIFont.Message"), oSrcText.Name, oLogBuilder.ToString()));
					}
				}
			}
		}
		#endregion

		#region public static void ConvertMultipleSizeRecalc(DesignSettings oDesignSettings, decimal nOldSheetWidth, decimal nOldSheetHeight, int nNewDpm, Func<string, string> GetString, List<string> oLog)

		/// <summary>
		/// Refits a multiple layout after the sheet changed. nOldSheetWidth and nOldSheetHeight are
		/// the old printable sizes; the new sizes are the sheet minus margins for colour layouts.
		/// Size arrangement is turned off when the old size no longer fits. Number arrangement is
		/// turned off when the sheet is below its minimum, and otherwise recalculated by
		/// MultipleSheetAutoCalc.
		/// </summary>
		public static void ConvertMultipleSizeRecalc(DesignSettings oDesignSettings, decimal nOldSheetWidth, decimal nOldSheetHeight, double nNewDpm, Func<string, string> GetString, ref List<string> oLog) {
			
			
			if (oDesignSettings.MultipleSettings.IsMultiple == false) {
				return;
			}


			// Returns at once when no multiple layout is set.
			decimal nNewSheetHeight = oDesignSettings.SheetSettings.SheetHeight;
			decimal nNewSheetWidth = oDesignSettings.SheetSettings.SheetWidth;
			if (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter) {
				nNewSheetHeight = nNewSheetHeight - oDesignSettings.PrintDetailSettings.MarginTop - oDesignSettings.PrintDetailSettings.MarginBottom;
				nNewSheetWidth = nNewSheetWidth - oDesignSettings.PrintDetailSettings.MarginLeft - oDesignSettings.PrintDetailSettings.MarginRight;
			}

			// Either dimension being larger counts as exceeding: an old 100 × 50 against a new 98
			// × 60 does.
			if ((nOldSheetHeight > nNewSheetHeight) || (nOldSheetWidth > nNewSheetWidth)) {


				// 変換前のサイズが変換後の用紙サイズを超えている
				if (oDesignSettings.MultipleSettings.Arrangement == EnumArrangement.Size) {
					// サイズ指定の場合はマルチプル設定を解除する
					oDesignSettings.MultipleSettings.IsMultiple = false;
					oLog.Add(GetString("LayoutConversionLog.#3.Multiple"));
					return;
				} else {
					// 数を指定しているので、演算が可能
					if ((oDesignSettings.SheetSettings.SheetHeight < oDesignSettings.GetSheetHeightMin(false)) ||
						(oDesignSettings.SheetSettings.SheetWidth < oDesignSettings.GetSheetWidthMin(false))) {

						oDesignSettings.MultipleSettings.IsMultiple = false;
						oLog.Add(GetString("LayoutConversionLog.#3.Multiple"));
						return;
					}

					MultipleSheetAutoCalc(oDesignSettings, nNewDpm, GetString, ref oLog);
				}
			} else {
				// 変換前のサイズが変換後の用紙サイズを超えていない
				// 数を指定している場合は、再演算を行う
				if (oDesignSettings.MultipleSettings.Arrangement == EnumArrangement.Number) {
					if ((oDesignSettings.SheetSettings.SheetHeight < oDesignSettings.GetSheetHeightMin(false)) ||
						(oDesignSettings.SheetSettings.SheetWidth < oDesignSettings.GetSheetWidthMin(false))) {

						oDesignSettings.MultipleSettings.IsMultiple = false;
						oLog.Add(GetString("LayoutConversionLog.#3.Multiple"));
						return;
					}

					 MultipleSheetAutoCalc(oDesignSettings, nNewDpm, GetString, ref oLog);
				}
			}
		}
		#endregion

		#region public static string GetAlternativeWindowsFont(string sModel, bool bProportional, Fonts oFonts)

		/// <summary>
		/// プリンタフォントの代替Windowsフォント名を取得する
		/// </summary>
		public static string GetAlternativeWindowsFont(string sModel, bool bProportional, Fonts oFonts) {
			// An unknown model returns an empty string, which callers store as the Windows font
			// name.
			string strFaceName = string.Empty;
			Font oFont = oFonts.Font.FirstOrDefault((x) => x.FontBasic.Model == sModel);
			if (oFont != null) {
				if (bProportional) {
					strFaceName = oFont.LogFont.FaceNameProportional;
				}
				else {
					strFaceName = oFont.LogFont.FaceName;
				}
			}
			return strFaceName;
		}

		#endregion

		#region public static string GetAlternativeWindowsFontMultilingualOrScalable(bool bIsMincho)

		/// <summary>
		/// Multilingual/Scalableフォントの代替Windowsフォント名を取得する
		/// </summary>
		public static string GetAlternativeWindowsFontMultilingualOrScalable(bool bIsMincho) {
			// Returns one of two fixed face names: the mincho one when bIsMincho is true,
			// otherwise the gothic one.
			if (!bIsMincho) {
				return "ＭＳ Ｐゴシック";
			}
			return "ＭＳ Ｐ明朝";
		}

		#endregion

		#region public static string GetAnnotationPrefix(EnumSymbolTypes barcodeType)

		/// <summary>
		/// バーコードの説明文の接頭辞を取得する
		/// </summary>
		public static string GetAnnotationPrefix(EnumSymbolTypes barcodeType) {
			// The five basic GS1 DataBar types get the "(01)" prefix; composites, Expanded types
			// and every other symbol get an empty string.
			switch (barcodeType) {
				case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
				case EnumSymbolTypes.Gs1DataBar_Truncated:
				case EnumSymbolTypes.Gs1DataBar_Stacked:
				case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
				case EnumSymbolTypes.Gs1DataBar_Limited:
					return "(01)";
			}
			return string.Empty;
		}

		#endregion

		#region public static bool IsGs1DataBarNotExpanded(EnumSymbolTypes barcodeType)

		/// <summary>
		/// 拡張型以外のGS1 DataBarかどうか
		/// </summary>
		public static bool IsGs1DataBarNotExpanded(EnumSymbolTypes barcodeType) {
			// True for the five basic GS1 DataBar types and their five composite forms; Expanded,
			// ExpandedStacked and all other types give false.
			switch (barcodeType) {
				case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
				case EnumSymbolTypes.Gs1DataBar_Truncated:
				case EnumSymbolTypes.Gs1DataBar_Stacked:
				case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
				case EnumSymbolTypes.Gs1DataBar_Limited:
				case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
				case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
				case EnumSymbolTypes.Gs1DataBar_StackedComposite:
				case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
				case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
					return true;
				case EnumSymbolTypes.Gs1DataBar_Expanded:
				case EnumSymbolTypes.Gs1DataBar_ExpandedStacked:
				default:
					return false;
			}
		}

		#endregion

		#region public static void CreateCanvasAreaImage(Canvas DesignCanvas, SheetShape Sheet, Size Size, string FilePath, double DpiX, double DpiY, decimal SheetWidth, bool IsMirrorRotation, out Point SheetPoint)

		/// <summary>
		/// キャンバスの画像をPNGファイルに出力し、用紙の位置を取得する
		/// </summary>
		public static void CreateCanvasAreaImage(Canvas DesignCanvas, SheetShape Sheet, Size Size, string FilePath, double DpiX, double DpiY, decimal SheetWidth, bool IsMirrorRotation, out Point SheetPoint) {
			// Renders the canvas into a 32-bit premultiplied bitmap of the given size and dpi.
			// Fractional sizes are truncated by the int casts.
			RenderTargetBitmap oRenderBitmap = new RenderTargetBitmap((int)Size.Width, (int)Size.Height, DpiX, DpiY, PixelFormats.Pbgra32);
			oRenderBitmap.Render(DesignCanvas);
			PngBitmapEncoder oEncoder = new PngBitmapEncoder();
			oEncoder.Frames.Add(BitmapFrame.Create(oRenderBitmap));
			using (System.IO.FileStream oStream = System.IO.File.Open(FilePath, System.IO.FileMode.Create)) {
				oEncoder.Save(oStream);
			}

			// Sheet origin in canvas coordinates, taken before any mirroring adjustment.
			SheetPoint = Sheet.TranslatePoint(new Point(0, 0), DesignCanvas);
			if (!IsMirrorRotation) {
				return;
			}

			// 鏡像の場合は左右を反転した位置にする
			using (System.Drawing.Image oImage = System.Drawing.Image.FromFile(FilePath)) {
				// The saved file is opened again only to read its width. X becomes the image width
				// minus X plus the sheet width in pixels at DpiX: width 1000, X 100 and a 300 px
				// sheet give 1200.
				SheetPoint.X = oImage.Width - SheetPoint.X + MmToPixel(SheetWidth, System.Convert.ToSingle(DpiX));
			}
		}

		#endregion

		#region public static BitmapSource GetBitmapSourceFromGDI(bool bIsSheetRotated, bool bIsMirrorRotated, EnumRotation eObjectRotate, Bitmap oGdiBitmap)

		/// <summary>
		/// GDIのビットマップを回転・反転してBitmapSourceに変換する
		/// </summary>
		public static BitmapSource GetBitmapSourceFromGDI(bool bIsSheetRotated, bool bIsMirrorRotated, EnumRotation eObjectRotate, System.Drawing.Bitmap oGdiBitmap) {
			// Total angle is 180 for a rotated sheet plus the object rotation, mapped as in
			// GetRotationAngle (90 → 270, 270 → 90). A rotated sheet with Rotation90 gives 450,
			// which is 90 after the modulo.
			int nAngle = bIsSheetRotated ? 180 : 0;
			switch (eObjectRotate) {
				case EnumRotation.Rotation90:
					nAngle += 270;
					break;
				case EnumRotation.Rotation180:
					nAngle += 180;
					break;
				case EnumRotation.Rotation270:
					nAngle += 90;
					break;
				case EnumRotation.Rotation0:
					break;
			}

			System.Drawing.RotateFlipType eRotateFlip = System.Drawing.RotateFlipType.RotateNoneFlipNone;
			// RotateFlipType rotates clockwise and then flips horizontally when mirrored.
			switch (nAngle % 360) {
				case 0:
					eRotateFlip = bIsMirrorRotated ? System.Drawing.RotateFlipType.RotateNoneFlipX : System.Drawing.RotateFlipType.RotateNoneFlipNone;
					break;
				case 90:
					eRotateFlip = bIsMirrorRotated ? System.Drawing.RotateFlipType.Rotate90FlipX : System.Drawing.RotateFlipType.Rotate90FlipNone;
					break;
				case 180:
					eRotateFlip = bIsMirrorRotated ? System.Drawing.RotateFlipType.Rotate180FlipX : System.Drawing.RotateFlipType.Rotate180FlipNone;
					break;
				case 270:
					eRotateFlip = bIsMirrorRotated ? System.Drawing.RotateFlipType.Rotate270FlipX : System.Drawing.RotateFlipType.Rotate270FlipNone;
					break;
			}
			// The bitmap passed in is rotated in place, so the caller's object changes.
			oGdiBitmap.RotateFlip(eRotateFlip);

			using (MemoryStream oStream = new MemoryStream()) {
				oGdiBitmap.Save(oStream, System.Drawing.Imaging.ImageFormat.Png);
				oStream.Seek(0, SeekOrigin.Begin);
				BitmapImage oBitmapImage = new BitmapImage();
				oBitmapImage.BeginInit();
				oBitmapImage.StreamSource = oStream;
				// OnLoad reads the whole stream during EndInit, so the image stays valid after the
				// using block disposes the stream.
				oBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				oBitmapImage.EndInit();
				return oBitmapImage;
			}
		}

		#endregion

		#region public static void GetPrintUIElementSizeMargin(bool bIsSheetRotated, bool bIsMirrorRotated, RotationType eObjectRotate, Size oSourceSize, Thickness oSourceMargin, out Size oTargetSize, out Thickness oTargetMargin)

		#region 一覧表示用のサイズ、マージン、アライメントの変換

		/// <summary>
		/// Uses the same angle composition. Sizes swap at 90 and 270. Margins move with the
		/// rotation, and mirroring swaps which sources land on the left and right. At 90 without
		/// mirroring: left takes bottom, top takes left, right takes top, bottom takes right.
		/// </summary>
		public static void GetPrintUIElementSizeMargin(bool bIsSheetRotated, bool bIsMirrorRotated, EnumRotation eObjectRotate, Size oSourceSize, Thickness oSourceMargin, out Size oTargetSize, out Thickness oTargetMargin) {
			oTargetSize = new Size();
			oTargetMargin = new Thickness();

			int nAngle = bIsSheetRotated ? 180 : 0;
			switch (eObjectRotate) {
				case EnumRotation.Rotation90:
					nAngle += 270;
					break;
				case EnumRotation.Rotation180:
					nAngle += 180;
					break;
				case EnumRotation.Rotation270:
					nAngle += 90;
					break;
				case EnumRotation.Rotation0:
					break;
			}
			nAngle = nAngle % 360;
			if (nAngle == 0) {
				oTargetSize.Height = oSourceSize.Height;
				oTargetSize.Width = oSourceSize.Width;
				oTargetMargin.Left = bIsMirrorRotated ? oSourceMargin.Right : oSourceMargin.Left;
				oTargetMargin.Top = oSourceMargin.Top;
				oTargetMargin.Right = bIsMirrorRotated ? oSourceMargin.Left : oSourceMargin.Right;
				oTargetMargin.Bottom = oSourceMargin.Bottom;
			}
			else if (nAngle == 90) {
				oTargetSize.Height = oSourceSize.Width;
				oTargetSize.Width = oSourceSize.Height;
				oTargetMargin.Left = bIsMirrorRotated ? oSourceMargin.Top : oSourceMargin.Bottom;
				oTargetMargin.Top = oSourceMargin.Left;
				oTargetMargin.Right = bIsMirrorRotated ? oSourceMargin.Bottom : oSourceMargin.Top;
				oTargetMargin.Bottom = oSourceMargin.Right;
			}
			else if (nAngle == 180) {
				oTargetSize.Height = oSourceSize.Height;
				oTargetSize.Width = oSourceSize.Width;
				oTargetMargin.Left = bIsMirrorRotated ? oSourceMargin.Left : oSourceMargin.Right;
				oTargetMargin.Top = oSourceMargin.Bottom;
				oTargetMargin.Right = bIsMirrorRotated ? oSourceMargin.Right : oSourceMargin.Left;
				oTargetMargin.Bottom = oSourceMargin.Top;
			}
			else if (nAngle == 270) {
				oTargetSize.Height = oSourceSize.Width;
				oTargetSize.Width = oSourceSize.Height;
				oTargetMargin.Left = bIsMirrorRotated ? oSourceMargin.Bottom : oSourceMargin.Top;
				oTargetMargin.Top = oSourceMargin.Right;
				oTargetMargin.Right = bIsMirrorRotated ? oSourceMargin.Top : oSourceMargin.Bottom;
				oTargetMargin.Bottom = oSourceMargin.Left;
			}
		}

		#endregion

		#endregion

		#region public static void GetPrintUIElementAlignment(bool bIsSheetRotated, bool bIsMirrorRotated, RotationType eObjectRotate, HorizontalAlignment eSourceHorizontalAlignment, VerticalAlignment eSourceVerticalAlignment, out HorizontalAlignment eTargetHorizontalAlignment, out VerticalAlignment eTargetVerticalAlignment)

		#region 一覧表示用のアライメントの変換

		/// <summary>
		/// At 90 the source vertical alignment becomes horizontal (Top to Right, Bottom to Left)
		/// and the source horizontal becomes vertical (Left to Top, Right to Bottom); 270 maps the
		/// opposite way. At 180 both reverse, and mirroring cancels the horizontal reversal. At 0
		/// only mirroring flips the horizontal.
		/// </summary>
		public static void GetPrintUIElementAlignment(bool bIsSheetRotated, bool bIsMirrorRotated, EnumRotation eObjectRotate, HorizontalAlignment eSourceHorizontalAlignment, VerticalAlignment eSourceVerticalAlignment, out HorizontalAlignment eTargetHorizontalAlignment, out VerticalAlignment eTargetVerticalAlignment) {
			int nAngle = bIsSheetRotated ? 180 : 0;
			switch (eObjectRotate) {
				case EnumRotation.Rotation90:
					nAngle += 270;
					break;
				case EnumRotation.Rotation180:
					nAngle += 180;
					break;
				case EnumRotation.Rotation270:
					nAngle += 90;
					break;
				case EnumRotation.Rotation0:
					break;
			}
			nAngle = nAngle % 360;
			if (nAngle == 90) {
				switch (eSourceVerticalAlignment) {
					case VerticalAlignment.Top:
						eTargetHorizontalAlignment = GetHorizontalAlignment(HorizontalAlignment.Right, bIsMirrorRotated);
						break;

					case VerticalAlignment.Center:
						eTargetHorizontalAlignment = HorizontalAlignment.Center;
						break;

					case VerticalAlignment.Bottom:
						eTargetHorizontalAlignment = GetHorizontalAlignment(HorizontalAlignment.Left, bIsMirrorRotated);
						break;

					case VerticalAlignment.Stretch:
						eTargetHorizontalAlignment = HorizontalAlignment.Stretch;
						break;

					default:
						eTargetHorizontalAlignment = GetHorizontalAlignment(HorizontalAlignment.Right, bIsMirrorRotated);
						break;
				}

				switch (eSourceHorizontalAlignment) {
					case HorizontalAlignment.Left:
						eTargetVerticalAlignment = VerticalAlignment.Top;
						break;

					case HorizontalAlignment.Center:
						eTargetVerticalAlignment = VerticalAlignment.Center;
						break;

					case HorizontalAlignment.Right:
						eTargetVerticalAlignment = VerticalAlignment.Bottom;
						break;

					case HorizontalAlignment.Stretch:
						eTargetVerticalAlignment = VerticalAlignment.Stretch;
						break;

					default:
						eTargetVerticalAlignment = VerticalAlignment.Top;
						break;
				}
			}
			else if (nAngle == 180) {
				eTargetHorizontalAlignment = GetHorizontalAlignment(eSourceHorizontalAlignment, !bIsMirrorRotated);
				eTargetVerticalAlignment = GetVerticalAlignment(eSourceVerticalAlignment, true);
			}
			else if (nAngle == 270) {
				switch (eSourceVerticalAlignment) {
					case VerticalAlignment.Top:
						eTargetHorizontalAlignment = GetHorizontalAlignment(HorizontalAlignment.Left, bIsMirrorRotated);
						break;

					case VerticalAlignment.Center:
						eTargetHorizontalAlignment = HorizontalAlignment.Center;
						break;

					case VerticalAlignment.Bottom:
						eTargetHorizontalAlignment = GetHorizontalAlignment(HorizontalAlignment.Right, bIsMirrorRotated);
						break;

					case VerticalAlignment.Stretch:
						eTargetHorizontalAlignment = HorizontalAlignment.Stretch;
						break;

					default:
						eTargetHorizontalAlignment = GetHorizontalAlignment(HorizontalAlignment.Left, bIsMirrorRotated);
						break;
				}

				switch (eSourceHorizontalAlignment) {
					case HorizontalAlignment.Left:
						eTargetVerticalAlignment = VerticalAlignment.Bottom;
						break;

					case HorizontalAlignment.Center:
						eTargetVerticalAlignment = VerticalAlignment.Center;
						break;

					case HorizontalAlignment.Right:
						eTargetVerticalAlignment = VerticalAlignment.Top;
						break;

					case HorizontalAlignment.Stretch:
						eTargetVerticalAlignment = VerticalAlignment.Stretch;
						break;

					default:
						eTargetVerticalAlignment = VerticalAlignment.Bottom;
						break;
				}
			}
			else {
				eTargetHorizontalAlignment = GetHorizontalAlignment(eSourceHorizontalAlignment, bIsMirrorRotated);
				eTargetVerticalAlignment = GetVerticalAlignment(eSourceVerticalAlignment, false);
			}
		}

		#endregion

		#endregion

		#region private static int RoundDot(double nValue)

		/// <summary>
		/// Rounds half away from zero, unlike Math.Round's default: 2.5 gives 3, -2.5 gives -3, 2.4
		/// gives 2.
		/// </summary>
		private static int RoundDot(double nValue) {
			return (int)Math.Round(nValue, 0, MidpointRounding.AwayFromZero);
		}

		#endregion

		#region private static HorizontalAlignment GetHorizontalAlignment(HorizontalAlignment eSource, bool bIsReversed)

		/// <summary>
		/// Swaps Left and Right when reversed; Center and Stretch pass through unchanged.
		/// </summary>
		private static HorizontalAlignment GetHorizontalAlignment(HorizontalAlignment eSource, bool bIsReversed) {
			if (!bIsReversed) {
				return eSource;
			}

			switch (eSource) {
				case HorizontalAlignment.Left:
					return HorizontalAlignment.Right;
				case HorizontalAlignment.Right:
					return HorizontalAlignment.Left;
			}

			return eSource;
		}

		#endregion

		#region private static VerticalAlignment GetVerticalAlignment(VerticalAlignment eSource, bool bIsReversed)

		/// <summary>
		/// Swaps Top and Bottom when reversed; Center and Stretch pass through unchanged.
		/// </summary>
		private static VerticalAlignment GetVerticalAlignment(VerticalAlignment eSource, bool bIsReversed) {
			if (!bIsReversed) {
				return eSource;
			}

			switch (eSource) {
				case VerticalAlignment.Top:
					return VerticalAlignment.Bottom;
				case VerticalAlignment.Bottom:
					return VerticalAlignment.Top;
			}

			return eSource;
		}

		#endregion

		#region private static void MultipleSheetAutoCalc(DesignSettings oDesignSettings, double nOldDpm, Func<string, string> GetString, ref List<string> oLog)

		/// <summary>
		/// 数指定のマルチプルの1面サイズを再計算する
		/// </summary>
		private static void MultipleSheetAutoCalc(DesignSettings oDesignSettings, double nOldDpm, Func<string, string> GetString, ref List<string> oLog) {
			// Returns unless the multiple is arranged by number. ConvertMultipleSizeRecalc passes
			// its new density in the nOldDpm parameter.
			if (oDesignSettings.MultipleSettings.Arrangement != EnumArrangement.Number) {
				return;
			}

			string StrLog;
			decimal dSheetHeight = oDesignSettings.SheetSettings.SheetHeight;
			decimal dSheetWidth = oDesignSettings.SheetSettings.SheetWidth;
			if (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter) {
				dSheetHeight = dSheetHeight - oDesignSettings.PrintDetailSettings.MarginTop - oDesignSettings.PrintDetailSettings.MarginBottom;
				dSheetWidth = dSheetWidth - oDesignSettings.PrintDetailSettings.MarginLeft - oDesignSettings.PrintDetailSettings.MarginRight;
			}

			// 高さ
			int nSheetHeight = MmToDot(nOldDpm, dSheetHeight);
			// The sheet (minus margins for colour layouts) is converted to dots, and
			// MultipleSettings computes the item size from it. The log shows the result in mm to
			// four decimals.
			oDesignSettings.MultipleSettings.SheetHeight = oDesignSettings.MultipleSettings.GetSheetHeightAutoCalc(nSheetHeight);
			double dMultipleHeight = DotToMm(nOldDpm, oDesignSettings.MultipleSettings.SheetHeight);
			StrLog = string.Format(GetString("LayoutConversionLog.#3.MultipleSheetHeight"), Math.Round(dMultipleHeight, 4));
			oLog.Add(StrLog);

			// 幅
			int nSheetWidth = MmToDot(nOldDpm, dSheetWidth);
			oDesignSettings.MultipleSettings.SheetWidth = oDesignSettings.MultipleSettings.GetSheetWidthAutoCalc(nSheetWidth);
			double dMultipleWidth = DotToMm(nOldDpm, oDesignSettings.MultipleSettings.SheetWidth);
			StrLog = string.Format(GetString("LayoutConversionLog.#3.MultipleSheetWidth"), Math.Round(dMultipleWidth, 4));
			oLog.Add(StrLog);
		}

		#endregion

		#region private static void SetMultipleSheetSize(DesignSettings oDesignSettings, double nNewDpm, Func<string, string> GetString, ref List<string> oLog)

		/// <summary>
		/// サイズ指定のマルチプルで、指定の面数が入るように1面サイズを縮める
		/// </summary>
		private static void SetMultipleSheetSize(DesignSettings oDesignSettings, double nNewDpm, Func<string, string> GetString, ref List<string> oLog) {
			// For size-arranged multiples, shrinks the item width and height one dot at a time
			// until the configured counts fit.
			if (!oDesignSettings.MultipleSettings.IsMultiple || oDesignSettings.MultipleSettings.Arrangement != EnumArrangement.Size) {
				return;
			}

			string StrLog;
			decimal dSheetHeight = oDesignSettings.SheetSettings.SheetHeight;
			decimal dSheetWidth = oDesignSettings.SheetSettings.SheetWidth;
			if (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter) {
				dSheetHeight = dSheetHeight - oDesignSettings.PrintDetailSettings.MarginTop - oDesignSettings.PrintDetailSettings.MarginBottom;
				dSheetWidth = dSheetWidth - oDesignSettings.PrintDetailSettings.MarginLeft - oDesignSettings.PrintDetailSettings.MarginRight;
			}

			int nSheetHeight = MmToDot(nNewDpm, dSheetHeight);
			int nSheetWidth = MmToDot(nNewDpm, dSheetWidth);
			int nGapHeight = oDesignSettings.MultipleSettings.GapHeight;
			int nGapWidth = oDesignSettings.MultipleSettings.GapWidth;
			int nItemHeight = oDesignSettings.MultipleSettings.SheetHeight;
			int nItemWidth = oDesignSettings.MultipleSettings.SheetWidth;

			// Count = (sheet + gap) / (item + gap) with int operands, so it is integer division
			// before the decimal conversion: sheet 800, gap 10 and item 200 give 810 / 210 = 3.
			decimal nVerticalCount = (nSheetHeight + nGapHeight) / (nItemHeight + nGapHeight);
			decimal nHorizontalCount = (nSheetWidth + nGapWidth) / (nItemWidth + nGapWidth);

			// 横方向
			while (nHorizontalCount < oDesignSettings.MultipleSettings.HorizontalNumber && nItemWidth > 0) {
				// With HorizontalNumber 4, the item shrinks to 192, because 810 / 202 = 4 while
				// 810 / 203 = 3. The division is skipped when item + gap reaches 0, and the loop
				// stops at width 0.
				nItemWidth--;
				if (nItemWidth + nGapWidth != 0) {
					nHorizontalCount = (nSheetWidth + nGapWidth) / (nItemWidth + nGapWidth);
				}
			}
			// The width is stored and logged only when shrinking left a positive width that
			// differs from the original.
			if (nItemWidth > 0 && nItemWidth != oDesignSettings.MultipleSettings.SheetWidth) {
				double dItemWidth = DotToMm(nNewDpm, nItemWidth);
				StrLog = string.Format(GetString("LayoutConversionLog.#3.MultipleSheetWidth"), Math.Round(dItemWidth, 4));
				oLog.Add(StrLog);
				oDesignSettings.MultipleSettings.SheetWidth = nItemWidth;
			}

			// 縦方向
			while (nVerticalCount < oDesignSettings.MultipleSettings.VerticalNumber && nItemHeight > 0) {
				nItemHeight--;
				if (nItemHeight + nGapHeight != 0) {
					nVerticalCount = (nSheetHeight + nGapHeight) / (nItemHeight + nGapHeight);
				}
			}
			if (nItemHeight > 0 && nItemHeight != oDesignSettings.MultipleSettings.SheetHeight) {
				double dItemHeight = DotToMm(nNewDpm, nItemHeight);
				StrLog = string.Format(GetString("LayoutConversionLog.#3.MultipleSheetHeight"), Math.Round(dItemHeight, 4));
				oLog.Add(StrLog);
				oDesignSettings.MultipleSettings.SheetHeight = nItemHeight;
			}
		}

		#endregion

		/// <summary>
		/// 外部DLL設置確認
		/// </summary>
		/// <returns></returns>
		#region public static bool CanCreateSymbolObject()
		public static bool CanCreateSymbolObject() {
			// Looks for BCD64.dll or BCD32.dll, matching the process bitness, in the executing
			// assembly's folder; any exception gives false.
			try {
				// 自分のパスから見てBCD32.dllがあれば 外部DLL設置済と見なす
				string strPath = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
				string strBcdPath = "";
				if (System.Environment.Is64BitProcess) {
					strBcdPath = System.IO.Path.Combine(strPath, "BCD64.dll");
				} else {
					strBcdPath = System.IO.Path.Combine(strPath, "BCD32.dll");
				}
				return System.IO.File.Exists(strBcdPath);
			}
			catch {
				return false;
			}
		}
		#endregion

		/// <summary>
		/// 有効版数のDLL 存在確認
		/// </summary>
		/// <returns></returns>
		#region public static bool CheckCreateSymbolObject()
		public static bool CheckCreateSymbolObject() {
			bool bRet = false;
			try {
				// 自分のパスから見てBCD32.dllがあれば 外部DLL設置済と見なす
				string strPath = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
				string strBcdPath = "";
				if (System.Environment.Is64BitProcess) {
					strBcdPath = System.IO.Path.Combine(strPath, "BCD64.dll");
				} else {
					strBcdPath = System.IO.Path.Combine(strPath, "BCD32.dll");
				}

				// DLLが存在しない
				if (System.IO.File.Exists(strBcdPath) == false) {
					return false;
				}

				// The version must equal one of the accepted strings for the current bitness; a
				// missing version string gives false.
				System.Diagnostics.FileVersionInfo oFvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(strBcdPath);
				if (oFvi != null && oFvi.FileVersion != null) {
					if (System.Environment.Is64BitProcess) {
						if (ValidBCD64Version.Contains<string>(oFvi.FileVersion)) {
							bRet = true;
						}
					} else {
						if (ValidBCD32Version.Contains<string>(oFvi.FileVersion)) {
							bRet = true;
						}
					}
				}

				return bRet;
			}
			catch {
				return false;
			}
		}
		#endregion

		/// <summary>
		/// 固定値データのコマンドを作成する
		/// </summary>
		/// <param name="sFilePath">印刷ファイルパス</param>
		/// <param name="oMLFile">対象ファイル </param>
		/// <param name="oPrinterManager">プリンタマネージャ</param>
		/// <param name="bPrintConvert">プリンタ切替時のレイアウト変更による作成か</param>
		/// <returns>成否</returns>
		public static bool TryGenerateFixedDesingDataCommands(
			string sFilePath,
			MLFile oMLFile,
			TELRIVIA.MLV5.Common.Printer.ManagerBase oPrinterManager,
			bool bPrintConvert,
			out string sError) {
			// Only Layout files generate commands; head/tail files just clear theirs and succeed.
			// Any other type throws, and the catch reports it as a failure.
			sError = string.Empty;
			DateTime oStartTime = DateTime.Now;
			string strResult = string.Empty;
			string sPrinterModel = string.Empty;
			int nPrintMode = -1;
			try {
				switch (oMLFile.FileType) {
					case EnumFileType.Layout:
						nPrintMode = 0;

						sPrinterModel = oMLFile.DesignSettings.PrinterModel;

						// Old commands are cleared before the option and device checks, so a
						// layout without the option, or one for a colour printer, ends with none.
						oMLFile.DesignSettings.ClearPregeneratedCommands();
						break;
					case EnumFileType.HeadTail:
						oMLFile.DesignSettings.ClearPregeneratedCommands();
						return true;
					default:
						throw new InvalidOperationException();
				}

				// 先作り後出しのオプションがない場合は処理を行わない
				if (oMLFile.InputSettings.PrintOperationSettings.OtherSettings.IsPregeneratedCommands == false) {
					return true;
				}

				// カラープリンタはサポート対象外なので何もしない
				if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter) {
					return true;
				}

				// The error manager is cleared so that a failure read afterwards comes from this
				// run.
				Manager.Error.Clear();

				// The proc is built for the layout's printer model, looked up by name in
				// oPrinterManager.Printers.
				CreatePrinterCommandProc oProc = new CreatePrinterCommandProc(
					null,
					sFilePath, oMLFile,
					string.Empty, null, null,
					oStartTime, oStartTime,
					strResult,
					oPrinterManager,
					oPrinterManager.Printers[sPrinterModel],
					false, string.Empty, false,
					null, true, true, null, false, false, true,
					false,
					-1, -1, null, null, string.Empty, string.Empty, -1, EnumPrintDestination.LocalPrinter, string.Empty, string.Empty, string.Empty, false, false, false);

				// The RunFixedData result is cast to int; 0 means success, and any other value
				// reads the error item for the message.
				if ((int)oProc.RunFixedData(sFilePath, nPrintMode, oMLFile, bPrintConvert) == 0) {
					// コード生成成功
					return true;
				} else {
					// コード生成失敗
					ErrorItem oErrorItem = Manager.Error.GetErrorItem();
					sError = TELRIVIA.MLV5.Common.File.StringResource.MessageBoxText.GetPregeneratingCommandFailed(oErrorItem.Description, oErrorItem.Code);
					return false;
				}
			}
			catch (Exception ex) {
				// Unexpected exceptions go to the application handler, and their message becomes
				// the returned error text.
				Manager.App.HandleException(ex, false);
				sError = TELRIVIA.MLV5.Common.File.StringResource.MessageBoxText.GetPregeneratingCommandFailed(ex.Message, string.Empty);
				return false;
			}
		}

		/// <summary>
		/// 速度・印刷濃度アラーム違反する可能性のあるプリンターか
		/// </summary>
		/// <param name="oPrinterInfo"></param>
		/// <returns>true:印刷速度・印刷濃度によってはアラーム違反の可能性がある</returns>
		#region Method - IsSpeedWarningModel
		public static bool IsSpeedWarningModel(PrinterInfo oPrinterInfo) {
			// A null PrinterInfo gives false; the result is true only for the two model names held
			// in the constants.
			if (oPrinterInfo == null) {
				return false;
			}

			if (!oPrinterInfo.Device.Model.Equals(SpeedWarningCL4NX_203dpi) &&
				!oPrinterInfo.Device.Model.Equals(SpeedWarningCL4NX_305dpi)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// メッセージ用のプリンター名を取得する
		/// </summary>
		/// <param name="oPrinterInfo"></param>
		/// <returns></returns>
		public static string GetSpeedWarningPrinterName(PrinterInfo oPrinterInfo) {
			string strSpeed = string.Empty;
			if (oPrinterInfo != null) {
				// The two flagged models map to fixed display names; any other model is returned
				// unchanged. A null PrinterInfo gives an empty string.
				switch (oPrinterInfo.Device.Model) {
					// CL4NX(203dpi) -> CL4NX Plus(203dpi)
					case SpeedWarningCL4NX_203dpi:
						strSpeed = "CL4NX Plus(203dpi)";
						break;
					// CL4NX(305dpi) -> CL4NX Plus(305dpi)
					case SpeedWarningCL4NX_305dpi:
						strSpeed = "CL4NX Plus(305dpi)";
						break;
					default:
						strSpeed = oPrinterInfo.Device.Model;
						break;
				}
			}
			return strSpeed;
		}

		#endregion Method - IsSpeedWarningModel

		/// <summary>
		/// ユーザー操作検出ブロックコマンド注意モデルかを識別する
		/// </summary>
		/// <param name="oPrinterInfo"></param>
		/// <returns></returns>
		#region Method - IsUserStartBlockWarningModel
		public static bool IsUserStartBlockWarningModel(PrinterInfo oPrinterInfo) {

			// A null PrinterInfo gives false; otherwise the model must appear in
			// UserStartBlockWarningPrinter.
			if (oPrinterInfo == null) {
				return false;
			}
			if (UserStartBlockWarningPrinter.Contains(oPrinterInfo.Device.Model)) {
				return true;
			}

			return false;
		}
		#endregion Method - IsUserStartBlockWarningModel

		#region public static EnumResult RemoveVariable(ArrayOfVariable oVariables, List<VariableItem> oRemoveVariables)

		/// <summary>
		/// 変数の削除
		/// </summary>
		/// <param name="oVariables">対象の変数</param>
		/// <param name="oRemoveVariables">削除する変数</param>
		/// <returns></returns>
		public static EnumResult RemoveVariable(ArrayOfVariable oVariables, List<VariableItem> oRemoveVariables) {


			// Returns Error for a null or empty list, for any item to remove that is not in
			// oVariables, or when the expanded removal set is empty. Any exception also returns
			// Error.
			try {

				// ERROR
				if (oVariables == null || oVariables.Count < 1) {
					return EnumResult.Error;
				}

				// ERROR
				if (oRemoveVariables == null || oRemoveVariables.Count < 1) {
					return EnumResult.Error;
				}

				foreach (VariableItem oItem in oRemoveVariables) {
					if (!oVariables.Contains(oItem)) {
						return EnumResult.Error;
					}
				}

				bool bChild;
				// Join, Symbol and child variables are replaced by their related variables from
				// the global Manager.Variable list, not from oVariables; duplicates are dropped.
				List<VariableItem> oRemoveData = GetChildItems(oRemoveVariables, out bChild);

				// ERROR
				if (oRemoveData.Count == 0) {
					return EnumResult.Error;
				}

				// 削除した項目番号のリスト
				List<VariableNumber> oVariableNumberList = new List<TELRIVIA.MLV5.Common.Variable.Data.VariableNumber>();

				// JOIN/SYMBOLの場合は子の桁数変数の桁数調整を行う
				foreach (var item in oVariables.Where(oItem => oItem.Type == EnumVariableType.Join || oItem.Type == EnumVariableType.Symbol)) {
					// For each Join or Symbol parent, the lengths of surviving children with the
					// same number are summed, and children whose original variable is removed join
					// the removal set. The parent's length becomes that sum: children 3, 4 and 5
					// with the 4 removed give 8.
					int nSum = 0;
					foreach (var item2 in oVariables.Where(o => o.Number.Number == item.Number.Number && o.IsChild)) {
						if (oRemoveData.Where(o =>
							item2.OriginalVariableNumber != null && item2.OriginalVariableNumber.Equals(o.Number)).Count() == 0) {
							nSum += item2.Length;
							continue;
						}
						if (!oRemoveData.Contains(item2)) {
							oRemoveData.Add(item2);
							EntryVariableNumberList(oVariableNumberList, item2.Number);
						}
					}

					oVariables.IndexOf(item);
					item.Length = nSum;
					EntryVariableNumberList(oVariableNumberList, item.Number);
				}

				foreach (VariableItem oItem in oRemoveData) {
					// Each item is removed by index. Any variable whose tax setting referenced the
					// removed number is reset to a disabled user tax with rate 0.
					int nIndex = oVariables.IndexOf(oItem);
					oVariables.RemoveAt(nIndex);
					foreach (VariableItem oItem2 in oVariables) {
						if (oItem2 == oItem) {
							continue;
						}

						if (oItem2.EditParameter.TaxEditSettings.TaxSelectionType != EnumTaxSelectionType.Variable) {
							continue;
						}

						if (oItem2.EditParameter.TaxEditSettings.TaxVariableSelectionNumber == null) {
							continue;
						}

						if (oItem2.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number != oItem.Number.Number) {
							continue;
						}

						oItem2.EditParameter.TaxEditSettings.TaxSelectionType = EnumTaxSelectionType.User;
						oItem2.EditParameter.TaxEditSettings.IsEnabled = false;
						oItem2.EditParameter.TaxEditSettings.TaxRate = 0;
						oItem2.EditParameter.TaxEditSettings.TaxSelectionNumber = 0;
						oItem2.EditParameter.TaxEditSettings.TaxVariableReference = null;
						oItem2.EditParameter.TaxEditSettings.IsFixed = false;
						oItem2.EditParameter.TaxEditSettings.TaxVariableSelectionNumber = null;
					}

					EntryVariableNumberList(oVariableNumberList, oItem.Number);

				}

				return EnumResult.OK;

			}
			catch {

				return EnumResult.Error;
			}
		}

		#region private static List<VariableItem> GetChildItems(List<VariableItem> oRemoveVariables, out bool bChild)

		/// <summary>
		/// bChild becomes true when any item is a Join, Symbol or child variable. Those items
		/// contribute only their related variables, not themselves.
		/// </summary>
		private static List<VariableItem> GetChildItems(List<VariableItem> oRemoveVariables, out bool bChild) {
			bChild = false;

			List<VariableItem> oItems = new List<VariableItem>();
			foreach (VariableItem oItem in oRemoveVariables) {
				if (oItem.Type == EnumVariableType.Join || oItem.Type == EnumVariableType.Symbol || oItem.IsChild) {
					bChild = true;

					foreach (VariableItem oChild in Manager.Variable.GetVariables().GetRelationVariables(oItem.Number)) {
						if (!oItems.Contains(oChild)) {
							oItems.Add(oChild);
						}
					}

					continue;
				}

				if (!oItems.Contains(oItem)) {
					oItems.Add(oItem);
				}
			}

			return oItems;
		}

		#endregion

		#region private static void EntryVariableNumberList(List<VariableNumber> oVariableNumberList, VariableNumber oNumber)

		/// <summary>
		/// Adds the number only if the list does not already contain it.
		/// </summary>
		private static void EntryVariableNumberList(List<VariableNumber> oVariableNumberList, VariableNumber oNumber) {
			if (!oVariableNumberList.Contains(oNumber)) {
				oVariableNumberList.Add(oNumber);
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// 設計データのRFIDオブジェクトのカウントを取得する
		/// </summary>
		/// <remarks>
		/// 条件：表面が対象、非表示は含める
		/// </remarks>
		/// <param name="oDesignSettings"></param>
		/// <returns></returns>
		#region public static int GetRFIDObjectCount(DesignSettings oDesignSettings)

		public static int GetRFIDObjectCount(DesignSettings oDesignSettings) {
			// Counts RFID objects on the front side only, hidden ones included; null settings or
			// lists give 0.
			int nCount = 0;

			// 裏面の印字は考慮しないので表面のみ

			if (oDesignSettings == null
				|| oDesignSettings.FrontSettings == null
				|| oDesignSettings.FrontSettings.DesignObjects == null) {
				return nCount;
			}

			foreach(DesignObject oDesignObject in oDesignSettings.FrontSettings.DesignObjects) {
				if (oDesignObject.ObjectType == EnumObjectType.Rfid) {
					nCount++;
				}
			}

			return nCount;
		}

		#endregion

		#region public static string GetSystemLocaleFontName(string sFontName)
		/// <summary>
		/// Returns the input unless the GDI font data lacks it and a locale mapping exists; in that
		/// case the mapped name is returned.
		/// </summary>
		public static string GetSystemLocaleFontName(string sFontName) {
			string sSystemLocaleFontName = sFontName;

			if (!WindowsFontGDIFontData.GetInstance().IsInstallFontData(sFontName)) {
				if (FontService.IsExistLocaleFontName(sFontName)) {
					Dictionary<string, string> dictFontConvert = FontService.GetDictFontConvert();
					sSystemLocaleFontName = dictFontConvert[sFontName];
				}
			}

			return sSystemLocaleFontName;
		}

		#endregion
	}
}
