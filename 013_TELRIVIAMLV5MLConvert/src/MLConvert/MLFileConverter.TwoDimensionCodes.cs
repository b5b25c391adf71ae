/*
 * Converts one legacy layout barcode into either a two-dimensional code or a composite symbol for
 * the design model. Each converter fills the common design fields first (rotation, colour, print
 * mode, data type, fixed data), then position and print conditions. It then binds the variable
 * when the data type is Variable, and finally adds the symbol-specific settings. Unsupported
 * symbol types, error-correction levels and MaxiCode modes raise MLConverterErrorException, which
 * abandons the object. The warning logs read the shared m_oLogoutItemInfo, and the composite
 * height reads m_oPrinter, so both must already describe the current object and printer.
 */
using System;
using System.Text;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Printer;

using Telrivia.MultiLabelist;
using Telrivia.MultiLabelist.LayoutFile;
using DataTypes = Telrivia.MultiLabelist.LayoutFile.DataTypes;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
	#region レイアウトファイル変換クラス
	public partial class MLFileConverter
	{
		#region プライベートメソッド

		#region 2次元コード
		/// <summary>
		/// 2次元コード
		/// </summary>
		/// <param name="oLayoutBarcode"></param>
		/// <returns></returns>
		private TwoDimensionCode ConvertDesignObjectTwoDimensionCode(LayoutBarcode oLayoutBarcode)
		{
			/***** デザインの基本情報を作成 *****/
			TwoDimensionCode oTwoDimensionCode = new TwoDimensionCode();
			oTwoDimensionCode.Name = string.Empty;
			// The same Convert* helpers fill these four fields in both converters in this file.
			// PrintMode must be set here because the print-condition step below branches on it.
			oTwoDimensionCode.Rotation = ConvertRotation(oLayoutBarcode.Rotation);
			oTwoDimensionCode.PrintColor = ConvertPrintColor(oLayoutBarcode.PrintColor);
			oTwoDimensionCode.PrintMode = ConvertPrintMode(oLayoutBarcode.Printable);
			oTwoDimensionCode.CanMouseOperation = oLayoutBarcode.MouseUnlock;

			//データタイプを作成
			oTwoDimensionCode.DataType = ConvertDataType(oLayoutBarcode.DataType);

			//固定データを作成
			oTwoDimensionCode.PasteData = oLayoutBarcode.FixedString;

			//可変情報を設定
			oTwoDimensionCode.VariableReference = EnumVariableReference.Local;
			// These are the defaults for fixed data. They are replaced below only when the data
			// type is Variable and the input type matches one of the switch cases. Any other input
			// type keeps Local with an empty VariableNumber.
			oTwoDimensionCode.VariableNumber = new VariableNumber();
			oTwoDimensionCode.VariablePrefix = string.Empty;
			oTwoDimensionCode.VariableSuffix = string.Empty;
			// Trailing-space removal is copied straight from the legacy variable-length flag, for
			// fixed as well as variable data.
			oTwoDimensionCode.IsRemoveTrailingSpaces = oLayoutBarcode.IsVariableLength;

			//記号体系を設定
			oTwoDimensionCode.TwoDimensionCodeType = ConvertSymbolTypes(oLayoutBarcode.Kind);


			/***** レイアウトオブジェクトの情報を作成 *****/
			ConvertPosition(oLayoutBarcode, oTwoDimensionCode);

			//印刷条件を作成
			if (oTwoDimensionCode.PrintMode == EnumPrintMode.Condition)
			{
				// A ref argument must be a variable of exactly type DesignObject, hence the local
				// copy. Changes made through it reach oTwoDimensionCode, but a new object assigned
				// to the ref would only land in the local.
				DesignObject oDesignObject = oTwoDimensionCode;
				ConvertPrintConditionSettings(oLayoutBarcode, ref oDesignObject);
			}

			/***** 分岐 *****/

			//可変のときのみ、可変情報を作成
			if (oTwoDimensionCode.DataType == EnumDataType.Variable)
			{
				switch (oLayoutBarcode.InputType)
				{
					//可変オブジェクト
					case LayoutInputTypes.Normal:
						// Normal input binds to the layout's own variable. VariableType selects
						// both the reference scope and, with VariableNo, the variable number.
						oTwoDimensionCode.VariableReference = ConvertVariableReference(oLayoutBarcode.VariableType);
						oTwoDimensionCode.VariableNumber = ConvertVariableNumber(oLayoutBarcode.VariableType, oLayoutBarcode.VariableNo);
						break;

					//レイアウト名
					case LayoutInputTypes.LayoutName:
						oTwoDimensionCode.VariableReference = EnumVariableReference.Local;
						// Layout-name and total-sheet-count inputs ignore the layout's
						// VariableType and VariableNo. They always bind a Local variable whose
						// number comes from GetLayoutNameNo or GetTotalSheetCountNo.
						oTwoDimensionCode.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetLayoutNameNo());
						break;

					//総ラベル枚数
					case LayoutInputTypes.TotalSheetCount:
						oTwoDimensionCode.VariableReference = EnumVariableReference.Local;
						oTwoDimensionCode.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetTotalSheetCountNo());
						break;
				}
			}

			/***** 記号体系ごとに分岐 *****/
			switch (oTwoDimensionCode.TwoDimensionCodeType)
			{
				// Each case builds the settings object for its symbology and assigns it to
				// TwoDimensionCodeSettings. A type with no case reaches the default and throws, so
				// no object is returned without settings.
				case EnumSymbolTypes.Pdf417:
					PDF417Settings oPDF417Settings = new PDF417Settings();
					//記号体系ごとの情報を作成
					oPDF417Settings.MinModuleWidth = (int)oLayoutBarcode.PdfCode.Width;
					oPDF417Settings.MinModulePitch = (int)oLayoutBarcode.PdfCode.Pitch;
					oPDF417Settings.SecurityLevel = (int)oLayoutBarcode.PdfCode.Security;
					// Zero in the legacy row fields means automatic. For example, RowDataCodeWord
					// 0 sets IsAutoDataCodeWord true and leaves DataCodeWord untouched, while
					// RowDataCodeWord 5 sets it false and copies 5 below.
					oPDF417Settings.IsAutoDataCodeWord = (oLayoutBarcode.PdfCode.RowDataCodeWord == 0);
					oPDF417Settings.IsAutoSymbolLineCount = (oLayoutBarcode.PdfCode.SymbolRowCount == 0);
					oPDF417Settings.IsTruncationPrint = oLayoutBarcode.PdfCode.Cut;

					//自動ではないプロパティの情報を作成
					if (!oPDF417Settings.IsAutoDataCodeWord)
					{
						oPDF417Settings.DataCodeWord = (int)oLayoutBarcode.PdfCode.RowDataCodeWord;
					}
					if (!oPDF417Settings.IsAutoSymbolLineCount)
					{
						oPDF417Settings.SymbolLineCount = (int)oLayoutBarcode.PdfCode.SymbolRowCount;
					}
					oTwoDimensionCode.TwoDimensionCodeSettings = oPDF417Settings;
					break;

				case EnumSymbolTypes.MicroPdf:
					MicroPDFSettings oMicroPDFSettings = new MicroPDFSettings();
					//記号体系ごとの情報を作成
					oMicroPDFSettings.MinModuleWidth = (int)oLayoutBarcode.PdfCode.Width;
					oMicroPDFSettings.MinModulePitch = (int)oLayoutBarcode.PdfCode.Pitch;
					// Unlike PDF417, MicroPDF copies the row code-word and row counts even when
					// they are 0, because it has no automatic flags. MicroPDF has no truncated
					// form, so the legacy Cut flag is not carried over.
					oMicroPDFSettings.DataCodeWord = (int)oLayoutBarcode.PdfCode.RowDataCodeWord;
					oMicroPDFSettings.SymbolLineCount = (int)oLayoutBarcode.PdfCode.SymbolRowCount;
					//モード
					oMicroPDFSettings.Mode = EnumMicroPDFMode.Normal;

					oTwoDimensionCode.TwoDimensionCodeSettings = oMicroPDFSettings;
					break;

				case EnumSymbolTypes.DataMatrix:
					DataMatrixECC200Settings oDataMatrixECC200Settings = new DataMatrixECC200Settings();
					// DataMatrix ECC200 and GS1 DataMatrix copy the same five DataCode fields.
					// Only the settings class differs, so a change to one case usually belongs in
					// the other too.
					oDataMatrixECC200Settings.CellSizeH = (int)oLayoutBarcode.DataCode.CellWidth;
					oDataMatrixECC200Settings.CellSizeV = (int)oLayoutBarcode.DataCode.CellHeight;
					oDataMatrixECC200Settings.CellParLine = (int)oLayoutBarcode.DataCode.LineCellSize;
					oDataMatrixECC200Settings.LineCount = (int)oLayoutBarcode.DataCode.CellLineCount;
					oDataMatrixECC200Settings.AutoNullCount = oLayoutBarcode.DataCode.NullLength;
					oTwoDimensionCode.TwoDimensionCodeSettings = oDataMatrixECC200Settings;
					break;

				case EnumSymbolTypes.Gs1_DataMatrix:
					GS1DataMatrixSettings oGS1DataMatrixSettings = new GS1DataMatrixSettings();
					oGS1DataMatrixSettings.CellSizeH = (int)oLayoutBarcode.DataCode.CellWidth;
					oGS1DataMatrixSettings.CellSizeV = (int)oLayoutBarcode.DataCode.CellHeight;
					oGS1DataMatrixSettings.CellParLine = (int)oLayoutBarcode.DataCode.LineCellSize;
					oGS1DataMatrixSettings.LineCount = (int)oLayoutBarcode.DataCode.CellLineCount;
					oGS1DataMatrixSettings.AutoNullCount = oLayoutBarcode.DataCode.NullLength;
					oTwoDimensionCode.TwoDimensionCodeSettings = oGS1DataMatrixSettings;
					break;

				// QR Model 1, QR Model 2 and Security QR all force InputMode to Auto. Only the
				// error-correction level and cell size are taken from the layout.
				case EnumSymbolTypes.QrCode_Model1:
					QRModelOneSettings oQRModelOneSettings = new QRModelOneSettings();
					oQRModelOneSettings.ErrorCorrectionLevel = ConvertErrorCollectionLevel(oLayoutBarcode.QR2Code.ErrorCorrectionLevel);
					oQRModelOneSettings.CellSize = (int)oLayoutBarcode.QR2Code.CellSize;
					oQRModelOneSettings.InputMode = EnumInputMode.Auto;
					oTwoDimensionCode.TwoDimensionCodeSettings = oQRModelOneSettings;
					break;

				case EnumSymbolTypes.QrCode_Model2:
					QRModelTwoSettings oQRModelTwoSettings = new QRModelTwoSettings();
					oQRModelTwoSettings.ErrorCorrectionLevel = ConvertErrorCollectionLevel(oLayoutBarcode.QR2Code.ErrorCorrectionLevel);
					oQRModelTwoSettings.CellSize = (int)oLayoutBarcode.QR2Code.CellSize;
					oQRModelTwoSettings.InputMode = EnumInputMode.Auto;
					oTwoDimensionCode.TwoDimensionCodeSettings = oQRModelTwoSettings;
					break;

				// Security QR adds the key and separator from QR2Code on top of the ordinary QR
				// fields. They are copied as they stand, with no checking here.
				case EnumSymbolTypes.SecurityQr:
					SecurityQRSettings oSecurityQRSettings = new SecurityQRSettings();
					oSecurityQRSettings.ErrorCorrectionLevel = ConvertErrorCollectionLevel(oLayoutBarcode.QR2Code.ErrorCorrectionLevel);
					oSecurityQRSettings.CellSize = (int)oLayoutBarcode.QR2Code.CellSize;
					oSecurityQRSettings.InputMode = EnumInputMode.Auto;
					oSecurityQRSettings.EncryptionKey = oLayoutBarcode.QR2Code.Key;
					oSecurityQRSettings.SeparatorSymbol = oLayoutBarcode.QR2Code.Separator;
					oTwoDimensionCode.TwoDimensionCodeSettings = oSecurityQRSettings;
					break;

				case EnumSymbolTypes.MicroQr:
					MicroQRSettings oMicroQRSettings = new MicroQRSettings();
					// Micro QR uses its own level converter, so a layout level that is valid for
					// ordinary QR can still throw here.
					oMicroQRSettings.ErrorCorrectionLevel = ConvertMicroQRErrorCollectionLevel(oLayoutBarcode.QR2Code.ErrorCorrectionLevel);
					oMicroQRSettings.CellSize = (int)oLayoutBarcode.QR2Code.CellSize;
					//分割数により、入力モードが決まる
					switch (oLayoutBarcode.QR2Code.DivideCount)
					{
						// DivideCount picks the input mode. For example, 0 gives Numeric, 1
						// AlphaNumeric, 2 Binary, and any other value, such as 3, gives Auto.
						case 0:
							oMicroQRSettings.InputMode = EnumInputMode.Numeric;
							break;

						case 1:
							oMicroQRSettings.InputMode = EnumInputMode.AlphaNumeric;
							break;

						case 2:
							oMicroQRSettings.InputMode = EnumInputMode.Binary;
							break;

						default:
							oMicroQRSettings.InputMode = EnumInputMode.Auto;
							break;
					}
					oTwoDimensionCode.TwoDimensionCodeSettings = oMicroQRSettings;
					break;

				case EnumSymbolTypes.MaxiCode:
					MAXICodeSettings oMAXICodeSettings = new MAXICodeSettings();
					// An unsupported legacy mode throws in ConvertMAXICodeMode before the settings
					// are assigned. Service class, country code and post code are copied
					// unchecked.
					oMAXICodeSettings.Mode = ConvertMAXICodeMode(oLayoutBarcode.MaxiCode.Mode);
					oMAXICodeSettings.ServiceClass = (int)oLayoutBarcode.MaxiCode.ServiceClass;
					oMAXICodeSettings.CountryCode = (int)oLayoutBarcode.MaxiCode.CountryCode;
					oMAXICodeSettings.PostCode = oLayoutBarcode.MaxiCode.PostCode;
					oTwoDimensionCode.TwoDimensionCodeSettings = oMAXICodeSettings;
					break;

				default:
					//以上以外は変換が正しく行われない可能性があるため、例外発生
					throw new MLConverterErrorException("MLConverterErrorException.ConvertDesignObjectTwoDimensionCode");
			}

			//自動情報が設定されていたら警告のログメッセージを出力する
			if (oLayoutBarcode.AutoCheckDigit)
			{
				// This check runs only after the settings switch has succeeded. The Fixed or
				// Variable wording comes from m_oLogoutItemInfo rather than from
				// oLayoutBarcode.DataType, and the variable message names the variable.
				if (this.m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
				{
					OutputWarningLog(MLFileConverter.GetString("W_AutoCheckDigitOfTwoDimensionCodeFixed.log"));
				}
				else
				{
					OutputWarningLog(string.Format(MLFileConverter.GetString("W_AutoCheckDigitOfTwoDimensionCodeVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
				}
			}

			// Only the Addition start/stop behaviour triggers a warning; any other value is
			// ignored silently.
			if (oLayoutBarcode.AutoStartStopBehavior == AutoStartStopBehaviors.Addition)
			{
				if (this.m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
				{
					OutputWarningLog(MLFileConverter.GetString("W_AutoStartStopBehaviorOfTwoDimensionCodeFixed.log"));
				}
				else
				{
					OutputWarningLog(string.Format(MLFileConverter.GetString("W_AutoStartStopBehaviorOfTwoDimensionCodeVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
				}
			}

			// The caller receives a fully populated object. Any throw above propagates instead,
			// and no warnings are logged for that object.
			return oTwoDimensionCode;
		}

		/// <summary>
		/// EnumErrorCorrectionLevelに変換する
		/// </summary>
		/// <param name="eQRErrorCorrectionLevels"></param>
		/// <returns></returns>
		private static EnumErrorCorrectionLevel ConvertErrorCollectionLevel(QRErrorCorrectionLevels eQRErrorCorrectionLevels)
		{
			// Any level without a case, including values outside the four listed, falls through to
			// the throw below.
			switch (eQRErrorCorrectionLevels)
			{
				case QRErrorCorrectionLevels.Low_7:
					return EnumErrorCorrectionLevel.L_7;

				case QRErrorCorrectionLevels.Middle_15:
					return EnumErrorCorrectionLevel.M_15;

				case QRErrorCorrectionLevels.High_30:
					return EnumErrorCorrectionLevel.H_30;

				case QRErrorCorrectionLevels.Quality_25:
					// Each legacy level maps to the target level of the same strength.
					return EnumErrorCorrectionLevel.Q_25;
			}

			//以上以外は変換が正しく行われない可能性があるため、例外発生
			throw new MLConverterErrorException("MLConverterErrorException.ConvertErrorCollectionLevel");
		}

		/// <summary>
		/// EnumMicroQRErrorCorrectionLevelに変換する
		/// </summary>
		/// <param name="eQRErrorCorrectionLevels"></param>
		/// <returns></returns>
		private static EnumMicroQRErrorCorrectionLevel ConvertMicroQRErrorCollectionLevel(QRErrorCorrectionLevels eQRErrorCorrectionLevels)
		{
			// The case list matches ConvertErrorCollectionLevel except for the missing High_30, so
			// Low, Middle and Quality map as there.
			switch (eQRErrorCorrectionLevels)
			{
				case QRErrorCorrectionLevels.Low_7:
					return EnumMicroQRErrorCorrectionLevel.L_7;

				case QRErrorCorrectionLevels.Middle_15:
					return EnumMicroQRErrorCorrectionLevel.M_15;

				// Micro QR has no H level, so the legacy High_30 has no case here and reaches
				// the throw, which aborts conversion of the whole symbol instead of picking a
				// weaker level.
				case QRErrorCorrectionLevels.Quality_25:
					return EnumMicroQRErrorCorrectionLevel.Q_25;
			}

			//以上以外は変換が正しく行われない可能性があるため、例外発生
			throw new MLConverterErrorException("MLConverterErrorException.ConvertMicroQRErrorCollectionLevel");
		}

		/// <summary>
		/// EnumMAXICodeModeに変換する
		/// </summary>
		/// <param name="eMaxiModes"></param>
		/// <returns></returns>
		private static EnumMAXICodeMode ConvertMAXICodeMode(MaxiModes eMaxiModes)
		{
			// The switch returns from each case, so reaching the throw means the mode has no
			// equivalent.
			switch (eMaxiModes)
			{
				case MaxiModes.DeliveryNumeric:
					// The legacy modes 2, 3, 4 and 6 become the four target modes of the same
					// names; every legacy mode not listed here throws.
					return EnumMAXICodeMode.Delivery_Numeric;

				case MaxiModes.DeliveryAlphaNumeric:
					return EnumMAXICodeMode.Delivery_AlphaNumeric;

				case MaxiModes.Standard:
					return EnumMAXICodeMode.Standard;

				case MaxiModes.Reader:
					return EnumMAXICodeMode.Reader;
			}

			//以上以外は変換が正しく行われない可能性があるため、例外発生
			throw new MLConverterErrorException("MLConverterErrorException.ConvertMAXICodeMode");
		}
		#endregion

		#region コンポジットシンボル
		/// <summary>
		/// コンポジットシンボル
		/// </summary>
		/// <param name="oLayoutBarcode"></param>
		/// <returns></returns>
		private CompositeSymbol ConvertDesignObjectCompositeSymbol(LayoutBarcode oLayoutBarcode)
		{
			/***** コード情報を区切り記号で分割 *****/
			//区切り記号で分割後のデータ1
			string saValue1 = string.Empty;
			//区切り記号で分割後のデータ2
			string saValue2 = string.Empty;
			//区切り記号を検索
			int nSearch = oLayoutBarcode.FixedString.IndexOf('|');
			// The fixed string splits at the first '|' only. For example, "ABC|123" gives "ABC"
			// and "123", "|XYZ" gives "" and "XYZ", "A|B|C" gives "A" and "B|C", and "ABC|" gives
			// "ABC" and "". A string with no '|' goes wholly into part 1.
			if (nSearch == -1)
			{
				//区切り記号がないので分割しない
				saValue1 = oLayoutBarcode.FixedString;
			}
			else if (nSearch == 0)
			{
				//区切り記号が先頭にあったので、区切り記号後のデータを取得
				saValue2 = oLayoutBarcode.FixedString.Substring(1);
			}
			else
			{
				//区切り記号前のデータを切り出す
				saValue1 = oLayoutBarcode.FixedString.Substring(0, nSearch);
				//区切り記号後のデータを切り出す
				saValue2 = oLayoutBarcode.FixedString.Substring(nSearch + 1);
			}

			/***** デザインの基本情報を作成 *****/
			CompositeSymbol oCompositeSymbol = new CompositeSymbol();
			oCompositeSymbol.Name = string.Empty;
			oCompositeSymbol.Rotation = ConvertRotation(oLayoutBarcode.Rotation);
			oCompositeSymbol.PrintColor = ConvertPrintColor(oLayoutBarcode.PrintColor);
			oCompositeSymbol.PrintMode = ConvertPrintMode(oLayoutBarcode.Printable);
			oCompositeSymbol.CanMouseOperation = oLayoutBarcode.MouseUnlock;

			//データタイプを作成
			oCompositeSymbol.DataType = ConvertDataType(oLayoutBarcode.DataType);

			//固定データを作成
			oCompositeSymbol.PasteData1 = saValue1;
			// PasteData1 and PasteData2 take the two halves from the split above. They are set
			// even for variable data, in the same way as PasteData in the two-dimensional
			// converter.
			oCompositeSymbol.PasteData2 = saValue2;

			//可変情報を設定
			oCompositeSymbol.VariableReference1 = EnumVariableReference.Local;
			// Both variable slots start as Local with an empty number. Only slot 1 can be rebound
			// below, so slot 2 always keeps these defaults.
			oCompositeSymbol.VariableNumber1 = new VariableNumber();
			oCompositeSymbol.VariableReference2 = EnumVariableReference.Local;
			oCompositeSymbol.VariableNumber2 = new VariableNumber();
			oCompositeSymbol.IsRemoveTrailingSpaces = oLayoutBarcode.IsVariableLength;   //可変長印刷

			//記号体系情報を設定
			oCompositeSymbol.CompositeType = ConvertSymbolTypes(oLayoutBarcode.Kind);

			//倍率情報を設定
			oCompositeSymbol.Magnification = oLayoutBarcode.ScaleFactor;

			//コンポジット高さをドットに変換
			oCompositeSymbol.CompositeHeight = m_oPrinter.PrinterInfo.Device.MM2Dot((double)(oLayoutBarcode.Height));

			//セグメント数を設定
			if ((oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded)
				|| (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked))
			{
				//セグメント幅が0の場合は、新規作成でエラーとなるため、標準値を代入
				if (oLayoutBarcode.SegmentCount == 0)
				{
					// Only the two Expanded types replace a zero segment count, here with 22.
					// Every other count passes through, for example 4 stays 4.
					oCompositeSymbol.Segment = 22;
				}
				else
				{
					oCompositeSymbol.Segment = oLayoutBarcode.SegmentCount;
				}
			}
			else
			{
				// For non-Expanded composite types, SegmentCount is copied as is, including 0.
				oCompositeSymbol.Segment = oLayoutBarcode.SegmentCount;
			}

			/***** レイアウトオブジェクトの情報を作成 *****/
			ConvertPosition(oLayoutBarcode, oCompositeSymbol);

			//印刷条件を作成
			if (oCompositeSymbol.PrintMode == EnumPrintMode.Condition)
			{
				// Same ref workaround as in the two-dimensional converter: the print-condition
				// helper takes a DesignObject by ref.
				DesignObject oDesignObject = oCompositeSymbol;
				ConvertPrintConditionSettings(oLayoutBarcode, ref oDesignObject);
			}

			/***** 分岐 *****/

			//可変のときのみ、可変情報を作成
			if (oCompositeSymbol.DataType == EnumDataType.Variable)
			{
				switch (oLayoutBarcode.InputType)
				{
					//可変オブジェクト
					case LayoutInputTypes.Normal:
						// Variable input binds only VariableReference1 and VariableNumber1,
						// following the same three cases as the two-dimensional converter. Any
						// other input type leaves the Local defaults.
						oCompositeSymbol.VariableReference1 = ConvertVariableReference(oLayoutBarcode.VariableType);
						oCompositeSymbol.VariableNumber1 = ConvertVariableNumber(oLayoutBarcode.VariableType, oLayoutBarcode.VariableNo);
						break;

					//レイアウト名
					case LayoutInputTypes.LayoutName:
						oCompositeSymbol.VariableReference1 = EnumVariableReference.Local;
						oCompositeSymbol.VariableNumber1 = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetLayoutNameNo());
						break;

					//総ラベル枚数
					case LayoutInputTypes.TotalSheetCount:
						oCompositeSymbol.VariableReference1 = EnumVariableReference.Local;
						oCompositeSymbol.VariableNumber1 = ConvertVariableNumber(ReferenceLocationTypes.Local, MLFileConverter.GetTotalSheetCountNo());
						break;
				}
			}

			//自動情報のログ出力を行う
			if (oLayoutBarcode.AutoCheckDigit)
			{
				// These warnings mirror the two-dimensional ones but use composite-specific
				// message keys. The Fixed or Variable choice again comes from m_oLogoutItemInfo.
				if (this.m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
				{
					OutputWarningLog(MLFileConverter.GetString("W_AutoCheckDigitOfCompositeSymbolFixed.log"));
				}
				else
				{
					OutputWarningLog(string.Format(MLFileConverter.GetString("W_AutoCheckDigitOfCompositeSymbolVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
				}
			}

			if (oLayoutBarcode.AutoStartStopBehavior == AutoStartStopBehaviors.Addition)
			{
				if (this.m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
				{
					OutputWarningLog(MLFileConverter.GetString("W_AutoStartStopBehaviorOfCompositeSymbolFixed.log"));
				}
				else
				{
					OutputWarningLog(string.Format(MLFileConverter.GetString("W_AutoStartStopBehaviorOfCompositeSymbolVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
				}
			}

			// Unlike the two-dimensional converter, no step here throws for an unsupported symbol
			// type. Whatever ConvertSymbolTypes returns is kept as CompositeType.
			return oCompositeSymbol;
		}
		#endregion
		#endregion プライベートメソッド
	}
	#endregion レイアウトファイル変換クラス
}
