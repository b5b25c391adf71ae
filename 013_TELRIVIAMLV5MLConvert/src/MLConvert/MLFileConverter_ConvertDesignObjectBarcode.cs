/*
 * Converts one barcode from the older layout file model into an MLV5 design Barcode. The layout's
 * kind number is looked up in the printer object's barcode table, and the result decides the
 * symbol type, where the description characters go and the Code 128 character set. The conversion
 * also reads shared converter state: m_oPrinter for dot conversion, dots per mm and description
 * fonts, m_oPrinterObject for the barcode table, and m_oLogoutItemInfo to choose between the fixed
 * and the variable warning text. DataType, PrintMode, BarcodeType and CheckDigitType are set
 * before the later steps that read them, so their order matters. Kinds, bar ratios or fonts that
 * cannot be converted throw MLConverterErrorException, while recoverable mismatches only log a
 * warning and conversion continues.
 */
using Telrivia.MultiLabelist.LayoutFile;
using Telrivia.MultiLabelist.PrinterFile;
using System;
using System.Linq;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design;
using System.Windows.Media.Imaging;
using System.Windows;
using PrinterFont = Telrivia.MultiLabelist.PrinterFile.PrinterFont;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
	public partial class MLFileConverter
	{
		/// <summary>
		/// バーコードの変換（Data.Barcode.DesignObjectクラスのPasteDataプロパティには、固定文字列はマルチまたは、固定文字列を格納する）
		/// </summary>
		/// <param name="oLayoutBarcode">ロケーション情報</param>
		/// <returns> バーコードコンバートクラス </returns>
		private TELRIVIA.MLV5.Common.Design.Data.Barcode ConvertDesignObjectBarcode(LayoutBarcode oLayoutBarcode)
		{
			// バーコードの初期情報を設定
			TELRIVIA.MLV5.Common.Design.Data.Barcode oTarget;
			// Every property first gets a default (empty name, a local variable reference, a new
			// VariableNumber, empty prefix and suffix), and later steps overwrite only the ones
			// that apply, so a fixed-data barcode keeps these local defaults.
			oTarget = new TELRIVIA.MLV5.Common.Design.Data.Barcode();
			// MLV5 デザインオブジェクト  
			oTarget.Name = string.Empty;
			oTarget.Rotation = MLFileConverter.ConvertRotation(oLayoutBarcode.Rotation);
			oTarget.PrintColor = MLFileConverter.ConvertPrintColor(oLayoutBarcode.PrintColor);
			// PrintMode comes from the layout's Printable flag and is read again further down to
			// decide whether print condition settings are copied.
			oTarget.PrintMode = MLFileConverter.ConvertPrintMode(oLayoutBarcode.Printable);
			oTarget.CanMouseOperation = oLayoutBarcode.MouseUnlock;
			// MLV5 バーコード  
			oTarget.DataType = ConvertDataType(oLayoutBarcode.DataType);
			// The fixed string is copied whatever the data type is; the JAN/UPC check-digit step
			// later reads its length.
			oTarget.PasteData = oLayoutBarcode.FixedString;
			oTarget.VariableReference = TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local;
			oTarget.VariableNumber = new TELRIVIA.MLV5.Common.Variable.Data.VariableNumber();
			oTarget.VariablePrefix = string.Empty;
			oTarget.VariableSuffix = string.Empty;
			// Trailing-space removal is driven by the layout's variable-length flag.
			oTarget.IsRemoveTrailingSpaces = oLayoutBarcode.IsVariableLength;
			// ConvertSymbolTypes and ConvertAddCharDescription each resolve the kind through the
			// printer's barcode table, so an unknown or unsupported kind throws here, before any
			// later step runs.
			oTarget.BarcodeType = this.ConvertSymbolTypes(oLayoutBarcode.Kind);
			oTarget.AddCharDescription = ConvertAddCharDescription(oLayoutBarcode.Kind);
			// The layout height is in millimetres and is converted to printer dots for the current
			// device; the scale factor is copied unchanged.
			oTarget.BarHeight = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutBarcode.Height);
			oTarget.Magnification = oLayoutBarcode.ScaleFactor;
			oTarget.BarRatio = ConvertBarRatio(oLayoutBarcode.BarRatioType);
			// Only the two GS1 DataBar Expanded Stacked types replace a zero segment count, so 0
			// becomes 22 and 6 stays 6; every other type copies the count as-is, including 0.
			if (oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite || oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.Gs1DataBar_ExpandedStacked)
			{
				if (oLayoutBarcode.SegmentCount == 0)
				{
					oTarget.Segment = 22;
				}
				else
				{
					oTarget.Segment = oLayoutBarcode.SegmentCount;
				}
			}
			else
			{
				oTarget.Segment = oLayoutBarcode.SegmentCount;
			}
			ConvertPosition(oLayoutBarcode, oTarget);
			if (oTarget.PrintMode == EnumPrintMode.Condition)
			{
				// A ref argument must be a variable of exactly the parameter's type, so the
				// Barcode is passed through a DesignObject-typed local; changes to the object
				// reach oTarget, but a new object assigned to the local inside the callee would
				// not replace oTarget.
				TELRIVIA.MLV5.Common.Design.Data.DesignObject oDesignObject = oTarget;
				ConvertPrintConditionSettings(oLayoutBarcode, ref oDesignObject);
			}

			// 入力データ種類を変換
			if (oTarget.DataType == EnumDataType.Variable)
			{
				// 変数番号情報
				switch (oLayoutBarcode.InputType)
				{
					// For normal input, both the reference scope and the number come from the
					// layout's variable settings.
					case LayoutInputTypes.Normal:
						// 変数タイプ
						oTarget.VariableReference = ConvertVariableReference(oLayoutBarcode.VariableType);
						// 変数番号
						oTarget.VariableNumber = ConvertVariableNumber(oLayoutBarcode.VariableType, oLayoutBarcode.VariableNo);
						break;

					// Layout-name and total-sheet-count input are both mapped onto local variables
					// whose numbers come from GetLayoutNameNo and GetTotalSheetCountNo; any other
					// input type keeps the Local reference and the new VariableNumber set at the
					// start.
					case LayoutInputTypes.LayoutName:
						// 変数タイプ
						oTarget.VariableReference = TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local;
						// 変数番号
						oTarget.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, GetLayoutNameNo());
						break;

					case LayoutInputTypes.TotalSheetCount:
						// 変数タイプ
						oTarget.VariableReference = TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local;
						// 変数番号
						oTarget.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, GetTotalSheetCountNo());
						break;
				}
			}

			// The settings object is always created and stored; ConvertAddCharDescription returns
			// only None, Top or Bottom, so only Bottom reaches the font lookup, which can throw.
			var oCharDescriptionTypeSettings = new Common.Design.Data.CharDescriptionTypeSettings();
			switch (oTarget.AddCharDescription)
			{
				case TELRIVIA.MLV5.Common.Design.EnumAddCharDescription.None:
				case TELRIVIA.MLV5.Common.Design.EnumAddCharDescription.Top:
					//文字を付けない場合、また、上部の場合は、設定は利用しない。
					break;
				default:
					//上記以外の場合、設定変換を行う。
					ConvertCharDescriptionTypeSettings(oLayoutBarcode, ref oCharDescriptionTypeSettings);
					break;
			}
			oTarget.CharDescriptionTypeSettings = oCharDescriptionTypeSettings;

			//マルチの文字フォントと変換先のフォント設定。
			var oCharDescriptionFontSettings = Common.Design.Data.CharDescriptionFontSettings.CreateDefaultDataInstance(
				m_oPrinter.PrinterInfo.Device.Dpm
			);
			// The defaults are built from the device's dots per mm and passed by ref, so the
			// instance left in the variable after the call is the one stored on the target.
			ConvertCharDescriptionFontSettings(oLayoutBarcode, ref oCharDescriptionFontSettings);
			oTarget.CharDescriptionFontSettings = oCharDescriptionFontSettings;

			// Bar and space widths are copied without conversion, unlike BarHeight, which is
			// turned into dots.
			oTarget.NarrowSpace = oLayoutBarcode.NarrowSpace;
			oTarget.WideSpace = oLayoutBarcode.WideSpace;
			oTarget.NarrowBar = oLayoutBarcode.NarrowBar;
			oTarget.WideBar = oLayoutBarcode.WideBar;
			// The four Code 128 kinds all map to the single Code128 symbol type, so CharSet is
			// what keeps A, B, C or automatic apart; other kinds leave CharSet at the value the
			// new Barcode starts with.
			switch (GetBarcodeTypes(oLayoutBarcode.Kind))
			{
				case BarcodeTypes.Code128A:
					oTarget.CharSet = EnumCharSet.CodeA;
					break;
				case BarcodeTypes.Code128B:
					oTarget.CharSet = EnumCharSet.CodeB;
					break;
				case BarcodeTypes.Code128C:
					oTarget.CharSet = EnumCharSet.CodeC;
					break;
				case BarcodeTypes.Code128:
					oTarget.CharSet = EnumCharSet.CodeNone;
					break;
			}

			// 自動CD
			if (oLayoutBarcode.AutoCheckDigit == false)
			{
				// With automatic check digits off, CdAutomaticSettings is not assigned and keeps
				// the Barcode's initial value.
				oTarget.CheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.None;
			}
			else
			{
				// The check digit type and its automatic settings both come from the layout's
				// CheckDigitSettings; a fresh settings object is filled by ref and then stored.
				oTarget.CheckDigitType = ConvertCheckDigitType(oLayoutBarcode.CheckDigitSettings.CheckDigitType);
				TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings oCdAutomaticSettings = new TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings();
				ConvertCdAutomaticSettings(oLayoutBarcode.CheckDigitSettings, ref oCdAutomaticSettings);
				oTarget.CdAutomaticSettings = oCdAutomaticSettings;
			}


			// A fixed-data JAN/EAN-13, JAN/EAN-8 or UPC-A that has no check digit and exactly 12,
			// 7 or 11 characters gets a MOD10 check digit added plus a warning; for example, a
			// 12-character fixed string on EAN-13 turns None into JAN_EAN_MOD10, while 13
			// characters or variable data leave it unchanged. The length counts characters, not
			// digits.
			if (oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.JanEan13 && oTarget.CheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.None
					&& oTarget.DataType == TELRIVIA.MLV5.Common.Design.EnumDataType.Paste && oTarget.PasteData.Length == 12)
			{
				oTarget.CheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.JAN_EAN_MOD10;
				oTarget.CdAutomaticSettings = new TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings();
				oTarget.CdAutomaticSettings.CheckDigitType = oTarget.CheckDigitType;

				// The warning text is loaded by resource key, and conversion carries on with the
				// added check digit.
				OutputWarningLog(GetString("W_AddCdAutomaticSettings.log"));
			}
			else if (oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.JanEan8 && oTarget.CheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.None
					&& oTarget.DataType == TELRIVIA.MLV5.Common.Design.EnumDataType.Paste && oTarget.PasteData.Length == 7)
			{
				oTarget.CheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.JAN_EAN_MOD10;
				oTarget.CdAutomaticSettings = new TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings();
				oTarget.CdAutomaticSettings.CheckDigitType = oTarget.CheckDigitType;

				OutputWarningLog(GetString("W_AddCdAutomaticSettings.log"));
			}
			else if (oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.UpcA && oTarget.CheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.None
					&& oTarget.DataType == TELRIVIA.MLV5.Common.Design.EnumDataType.Paste && oTarget.PasteData.Length == 11)
			{
				oTarget.CheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.JAN_EAN_MOD10;
				oTarget.CdAutomaticSettings = new TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings();
				oTarget.CdAutomaticSettings.CheckDigitType = oTarget.CheckDigitType;

				OutputWarningLog(GetString("W_AddCdAutomaticSettings.log"));
			}
			else if (oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.UpcE && oTarget.CheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.None
					&& oTarget.DataType == TELRIVIA.MLV5.Common.Design.EnumDataType.Paste && oTarget.PasteData.Length == 11)
			{
				// UPC-E also requires 11 characters but uses its own UPC_E_MOD10 type instead of
				// the JAN/EAN one.
				oTarget.CheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.UPC_E_MOD10;
				oTarget.CdAutomaticSettings = new TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings();
				oTarget.CdAutomaticSettings.CheckDigitType = oTarget.CheckDigitType;

				OutputWarningLog(GetString("W_AddCdAutomaticSettings.log"));
			}


			// Start and stop characters are kept only when the layout asks for automatic addition;
			// any other behaviour clears both without a warning.
			if (oLayoutBarcode.AutoStartStopBehavior == AutoStartStopBehaviors.Addition)
			{
				if (oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.Codabar ||
					oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.ShortCodabar ||
					oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.SatocCodabar)
				{
					// For the three Codabar variants, an empty result from a non-empty layout
					// character means it could not be converted; a warning is logged and the start
					// character stays empty.
					oTarget.StartChar = ConvertCodarbarStartStop(oLayoutBarcode.AutoStartCharacter);
					if (!string.IsNullOrEmpty(oLayoutBarcode.AutoStartCharacter) && string.IsNullOrEmpty(oTarget.StartChar))
					{
						// スタートキャラクタ変換エラーメッセージ
						if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
						{
							// Fixed data gets the plain message, while variable data gets a
							// message formatted with the layout object's variable name.
							OutputWarningLog(GetString("W_BarcodeTypeStartCharFixed.log"));
						}
						else
						{
							// 指定された変数名を含むメッセージ
							OutputWarningLog(string.Format(GetString("W_BarcodeTypeStartCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
						}
					}
					// The stop character is converted and checked on its own, so one barcode can
					// log both a start warning and a stop warning.
					oTarget.StopChar = ConvertCodarbarStartStop(oLayoutBarcode.AutoStopCharacter);
					if (!string.IsNullOrEmpty(oLayoutBarcode.AutoStopCharacter) && string.IsNullOrEmpty(oTarget.StopChar))
					{
						if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
						{
							OutputWarningLog(GetString("W_BarcodeTypeStopCharFixed.log"));
						}
						else
						{
							OutputWarningLog(string.Format(GetString("W_BarcodeTypeStopCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
						}
					}
				}
				else if (oTarget.BarcodeType == TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes.Code39)
				{
					// Code 39 accepts only "*" as a start or stop character; the value is copied
					// as-is, and any other non-empty value, such as "#" or "**", is cleared and
					// logged, while an empty value passes silently.
					string[] StartStopSymbolsCode39 = { "*" };
					oTarget.StartChar = oLayoutBarcode.AutoStartCharacter;
					if (!string.IsNullOrEmpty(oTarget.StartChar) && !StartStopSymbolsCode39.Contains(oTarget.StartChar))
					{
						oTarget.StartChar = string.Empty;
						if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
						{
							OutputWarningLog(GetString("W_BarcodeTypeStartCharFixed.log"));
						}
						else
						{
							OutputWarningLog(string.Format(GetString("W_BarcodeTypeStartCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
						}
					}
					oTarget.StopChar = oLayoutBarcode.AutoStopCharacter;
					// Contains on the array is an exact string match, so the stop check follows
					// the same rule as the start check.
					if (!string.IsNullOrEmpty(oTarget.StopChar) && !StartStopSymbolsCode39.Contains(oTarget.StopChar))
					{
						oTarget.StopChar = string.Empty;
						if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
						{
							OutputWarningLog(GetString("W_BarcodeTypeStopCharFixed.log"));
						}
						else
						{
							OutputWarningLog(string.Format(GetString("W_BarcodeTypeStopCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
						}
					}
				}
				else
				{
					// Symbols other than the Codabar kinds and Code 39 cannot carry an automatic
					// start/stop character. Both characters are cleared and one combined warning
					// is logged.
					oTarget.StartChar = string.Empty;
					oTarget.StopChar = string.Empty;
					if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
					{
						// This warning uses the combined start/stop message key, not the separate
						// start and stop keys used by the Codabar and Code 39 branches.
						OutputWarningLog(GetString("W_BarcodeTypeStartStopCharFixed.log"));
					}
					else
					{
						OutputWarningLog(string.Format(GetString("W_BarcodeTypeStartStopCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
					}
				}
			}
			else
			{
				oTarget.StartChar = string.Empty;
				oTarget.StopChar = string.Empty;
			}

			return oTarget;
		}

		/// <summary>
		/// Scans the printer object's barcode table in order and returns the type of the first
		/// entry whose number equals the kind, so a duplicate number resolves to the earlier entry;
		/// when nothing matches, it throws. It runs three times for each barcode conversion.
		/// </summary>
		private BarcodeTypes GetBarcodeTypes(int nKind)
		{
			PrinterBarcode oPrinterBarcode = null;
			foreach (var oWork in m_oPrinterObject.Barcodes.Items)
			{
				if (oWork.No == nKind)
				{
					oPrinterBarcode = oWork;
					break;
				}
			}
			if (oPrinterBarcode == null)
			{
				throw new MLConverterErrorException("MLConverterErrorException.InvalidBarcodeTypes");
			}
			return oPrinterBarcode.BarcodeType;
		}

		/// <summary>
		/// バーコードシンボル種類を変換
		/// </summary>
		/// <param name="nKind">バーコードの種類</param>
		/// <returns>変換するバーコードシンボル種類</returns>
		private EnumSymbolTypes ConvertSymbolTypes(int nKind)
		{
			// Extension and Description variants collapse onto their base symbol, because their
			// character placement is carried by ConvertAddCharDescription instead; for example,
			// Jan13Description becomes JanEan13 with Bottom.
			switch (this.GetBarcodeTypes(nKind))
			{
				case BarcodeTypes.Jan13:
				case BarcodeTypes.Jan13Extension:
				case BarcodeTypes.Jan13Description:
					return EnumSymbolTypes.JanEan13;

				case BarcodeTypes.Jan8:
				case BarcodeTypes.Jan8Extension:
				case BarcodeTypes.Jan8Description:
					return EnumSymbolTypes.JanEan8;

				// The three NW7 kinds map to the three Codabar symbol types, which are the only
				// types whose start and stop characters go through ConvertCodarbarStartStop.
				case BarcodeTypes.NW7:
					return EnumSymbolTypes.Codabar;

				case BarcodeTypes.Code39:
					return EnumSymbolTypes.Code39;

				case BarcodeTypes.Itf:
					return EnumSymbolTypes.Itf;

				case BarcodeTypes.Matrix2of5:
					return EnumSymbolTypes.Matrix2of5;

				case BarcodeTypes.Code93:
					return EnumSymbolTypes.Code93;

				case BarcodeTypes.NW7Short:
					return EnumSymbolTypes.ShortCodabar;

				case BarcodeTypes.NW7Satoc:
					return EnumSymbolTypes.SatocCodabar;

				case BarcodeTypes.Code128:
					return EnumSymbolTypes.Code128;

				// Code 128 A, B and C map to the same symbol type; the character set that tells
				// them apart is set from the barcode type in ConvertDesignObjectBarcode.
				case BarcodeTypes.Code128A:
					return EnumSymbolTypes.Code128;

				case BarcodeTypes.Code128B:
					return EnumSymbolTypes.Code128;

				case BarcodeTypes.Code128C:
					return EnumSymbolTypes.Code128;

				case BarcodeTypes.Msi:
					// Msi, Code11, VeryCode and any unlisted kind throw, which ends the whole
					// barcode conversion instead of substituting another symbol.
					throw new MLConverterErrorException("MLConverterErrorException.ConvertSymbolTypesMsi"); // 指定されたバーコードの種類は定義されていません。

				case BarcodeTypes.Industrial2of5:
					return EnumSymbolTypes.Industrial2of5;

				case BarcodeTypes.Code11:
					throw new MLConverterErrorException("MLConverterErrorException.ConvertSymbolTypesCode11"); // 指定されたバーコードの種類は定義されていません。

				case BarcodeTypes.UpcA:
				case BarcodeTypes.UpcAExtension:
				case BarcodeTypes.UpcADescription:
					return EnumSymbolTypes.UpcA;

				case BarcodeTypes.UpcE:
					return EnumSymbolTypes.UpcE;

				// Each WithCCAB or WithCCC kind maps to the composite form of its base symbol, and
				// the plain kind maps to the non-composite form.
				case BarcodeTypes.Ean128:
					return EnumSymbolTypes.Gs1_128;

				case BarcodeTypes.GS1DataBarOmnidirectionalWithCCAB:
					return EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite;

				case BarcodeTypes.GS1DataBarOmnidirectional:
					return EnumSymbolTypes.Gs1DataBar_Omnidirectional;

				case BarcodeTypes.GS1DataBarTrancatedWithCCAB:
					return EnumSymbolTypes.Gs1DataBar_TruncatedComposite;

				case BarcodeTypes.GS1DataBarTrancated:
					return EnumSymbolTypes.Gs1DataBar_Truncated;

				case BarcodeTypes.GS1DataBarStackedWithCCAB:
					return EnumSymbolTypes.Gs1DataBar_StackedComposite;

				case BarcodeTypes.GS1DataBarStacked:
					return EnumSymbolTypes.Gs1DataBar_Stacked;

				case BarcodeTypes.GS1DataBarStackedOmnidirectionalWithCCAB:
					return EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite;

				case BarcodeTypes.GS1DataBarStackedOmnidirectional:
					return EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional;

				case BarcodeTypes.GS1DataBarLimitedWithCCAB:
					return EnumSymbolTypes.Gs1DataBar_LimitedComposite;

				case BarcodeTypes.GS1DataBarLimited:
					return EnumSymbolTypes.Gs1DataBar_Limited;

				case BarcodeTypes.Ean13WithCCAB:
					return EnumSymbolTypes.Ean13_Composite;

				case BarcodeTypes.Ean8WithCCAB:
					return EnumSymbolTypes.Ean8_Composite;

				case BarcodeTypes.UpcAWithCCAB:
					return EnumSymbolTypes.UpcA_Composite;

				case BarcodeTypes.UpcEWithCCAB:
					return EnumSymbolTypes.UpcE_Composite;

				case BarcodeTypes.UccEan128WithCCAB:
					return EnumSymbolTypes.Gs1_128_CompositeCCAB;

				case BarcodeTypes.UccEan128WithCCC:
					return EnumSymbolTypes.Gs1_128_CompositeCCC;

				case BarcodeTypes.GS1DataBarExpandedWithCCAB:
					return EnumSymbolTypes.Gs1DataBar_ExpandedComposite;

				case BarcodeTypes.GS1DataBarExpanded:
					return EnumSymbolTypes.Gs1DataBar_Expanded;

				case BarcodeTypes.GS1DataBarExpandedStackedWithCCAB:
					return EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite;

				// The stacked composite and plain forms here are the two types that get a segment
				// count default in ConvertDesignObjectBarcode.
				case BarcodeTypes.GS1DataBarExpandedStacked:
					return EnumSymbolTypes.Gs1DataBar_ExpandedStacked;

				case BarcodeTypes.Pdf417:
					return EnumSymbolTypes.Pdf417;

				case BarcodeTypes.MicroPDF:
					return EnumSymbolTypes.MicroPdf;

				case BarcodeTypes.QR1:
					return EnumSymbolTypes.QrCode_Model1;

				case BarcodeTypes.QR2:
					return EnumSymbolTypes.QrCode_Model2;

				case BarcodeTypes.SecurityQR:
					return EnumSymbolTypes.SecurityQr;

				case BarcodeTypes.MicroQR:
					return EnumSymbolTypes.MicroQr;

				case BarcodeTypes.VeryCode:
					throw new MLConverterErrorException("MLConverterErrorException.ConvertSymbolTypesVeryCode");

				case BarcodeTypes.DataMatrix:
					return EnumSymbolTypes.DataMatrix;

				case BarcodeTypes.GS1DataMatrix:
					return EnumSymbolTypes.Gs1_DataMatrix;

				case BarcodeTypes.MaxiCode:
					return EnumSymbolTypes.MaxiCode;

				default:
					throw new MLConverterErrorException("MLConverterErrorException.ConvertSymbolTypes"); // 指定されたバーコードの種類は定義されていません。
			}
		}

		/// <summary>
		/// 文字を付け（追加文字の付け方）を変換
		/// </summary>
		/// <param name="nKind">バーコードの種類</param>
		/// <returns>バーコードの文字を付ける（追加文字の付け方）変換</returns>
		private TELRIVIA.MLV5.Common.Design.EnumAddCharDescription ConvertAddCharDescription(int nKind)
		{
			// Description kinds place the characters at the bottom and Extension kinds at the top;
			// only Bottom later triggers the description font conversion, and every other kind
			// gets None.
			switch (this.GetBarcodeTypes(nKind))
			{
				case BarcodeTypes.Jan13Description:
				case BarcodeTypes.Jan8Description:
				case BarcodeTypes.UpcADescription:
					return EnumAddCharDescription.Bottom;

				case BarcodeTypes.Jan13Extension:
				case BarcodeTypes.Jan8Extension:
				case BarcodeTypes.UpcAExtension:
					return EnumAddCharDescription.Top;

				default:
					return EnumAddCharDescription.None;
			}
		}

		/// <summary>
		/// 文字列（かんたんマルチの文字フォント）の設定を変換
		/// </summary>
		/// <param name="oLayoutBarcode">ロケーション情報</param>
		/// <param name="oSettings">プリンタのフォント情報</param>
		private void ConvertCharDescriptionTypeSettings(LayoutBarcode oLayoutBarcode, ref Common.Design.Data.CharDescriptionTypeSettings oSettings)
		{
			// 変換するフォント情報（かんたんマルチの文字フォント情報、中身としては、フォントの種類、サイズ、名前のIDを持っているもの
			Common.Printer.Font oNewPrinterFont;
			// FindPinterFont resolves the layout's description font number into its old and new
			// font entries; if nothing is found, the conversion stops with an exception.
			PrinterFont oOldPrinterFont;
			//かんたんマルチのフラッシュメモリ内部にある文字フォント情報でフォント番号を探し、
			//Fontクラスのフォント情報を返却する。
			if (!FindPinterFont(oLayoutBarcode.DescriptionFontKind, out oOldPrinterFont, out oNewPrinterFont))
			{
				throw new MLConverterErrorException("MLConverterErrorException.ConvertCharDescriptionTypeSettings"); // 文字の説明（変数/日時/計数器）に設定するフォントが見つかりません。
			}
			//プリンターに登録されているフォントで、文字フォントと一致するものが存在するかを調べる。一致しなければエラー
			bool bResult = m_oPrinter.PrinterInfo.DescriptionFonts.Any(oElement => oElement.FontBasic.Model == oNewPrinterFont.FontBasic.Model);
			if (!bResult)
			{
				throw new MLConverterErrorException("MLConverterErrorException.ConvertCharDescriptionTypeSettings"); // 文字の説明（変数/日時/計数器）に設定するフォントが見つかりません。
			}

			//かんたんマルチのフォント情報と一致するフォント名を文字の種類に代入する。
			oSettings.CharType = oNewPrinterFont.FontBasic.Model;
		}

		/// <summary>
		/// 文字列（かんたんマルチの文字フォント）の設定を変換
		/// </summary>
		/// <param name="oLayoutBarcode">ロケーション情報</param>
		/// <param name="oSettings">プリンタから入手したフォント情報</param>
		private void ConvertCharDescriptionFontSettings(LayoutBarcode oLayoutBarcode, ref TELRIVIA.MLV5.Common.Design.Data.CharDescriptionFontSettings oSettings)
		{
		}

		/// <summary>
		/// バー細／太比の指定タイプを変換する
		/// </summary>
		/// <param name="eBarRatioTypes">変換元のバー細／太比の指定タイプ</param>
		/// <returns>バー細／太比の指定タイプ</returns>
		private static EnumBarRatio ConvertBarRatio(BarRatioTypes eBarRatioTypes)
		{
			// Runs for every barcode whatever its symbol; Specified maps to AnyRatio, the other
			// three ratios map by name, and any other value throws and aborts the conversion.
			switch (eBarRatioTypes)
			{
				case BarRatioTypes.Narrow1_Wide2:
					return EnumBarRatio.Narrow1_Wide2;
				case BarRatioTypes.Narrow2_Wide5:
					return EnumBarRatio.Narrow2_Wide5;
				case BarRatioTypes.Narrow1_Wide3:
					return EnumBarRatio.Narrow1_Wide3;
				case BarRatioTypes.Specified:
					return EnumBarRatio.AnyRatio;
				default: throw new MLConverterErrorException("MLConverterErrorException.ConvertBarRatio"); // 指定されたバー細／太比の指定を設定する定義された値がありません
			}
		}
	}
}
