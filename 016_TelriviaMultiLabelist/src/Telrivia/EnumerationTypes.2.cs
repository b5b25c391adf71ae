namespace Telrivia
{
namespace MultiLabelist
{
namespace PrinterFile
{
	public enum TwoColorPrintTypes
	{
		NotSupported,
		Area,
		Object
	};

	public enum PrinterTypes
	{
		Satoc,
		SV,
		Bartoro,
		Barlabe,
		PetitLapin
	};

	public enum PrinterSubTypes
	{
		Japanese,
		International,
		Old
	};

	public enum LineFeedPitchTypes
	{
		NotSupported,
		ExcludingFontHeight,
		IncludingFontHeight
	};

	public enum LanStatus3Types
	{
		NotSupported,
		Synchronous,
		Asynchronous
	};

	public enum FontTypes
	{
		Ank,
		HorizontalKanji,
		VerticalKanji,
		OcrA,
		OcrB,
		HorizontalAnkKanji,
		/// <summary>
		/// Numbers run out of declaration order. HorizontalAnkKanji is 5, this member is 11, and
		/// the outline members restart at 6 and run through WindowsFont at 10. A new member added
		/// after WindowsFont without a value would get 11 and share it with VerticalAnkKanji.
		/// </summary>
		VerticalAnkKanji = 11,
		OutlineFixed = 6,
		OutlineProportional,
		OutlineHorizontalKanji,
		OutlineVerticalKanji,
		WindowsFont,
		// Further names the converter (MLConvert) reads.
		ArabicFont = 12,
		ArabicOutlineFont,
		CharFont,
		ChineseTraditionalFont,
		Default,
		DoubleByte,
		DynamicBarcode,
		FarEastasianFont,
		HebrewOutlineFont,
		JISKanji,
		JisSoftFont,
		KoreanFont,
		LaoFont,
		MathematicalFormulaFont,
		OutlineFont,
		ScalableThaiFont,
		ShiftJisKanji,
		StaticBarcode,
		Vector
	};

	public enum BarcodeTypes
	{
		Jan13,
		Jan13Extension,
		Jan13Description,
		Jan8,
		Jan8Extension,
		Jan8Description,
		NW7,
		Code39,
		Itf,
		Industrial2of5,
		Matrix2of5,
		NW7Short,
		NW7Satoc,
		Code93,
		Code128,
		Code128A,
		Code128B,
		Code128C,
		Msi,
		UpcE,
		BookLand,
		Ucc128,
		Ucc128UpperDescription,
		Ucc128LowerDescription,
		Code11,
		UpcA,
		UpcAExtension,
		UpcADescription,
		UpcA2,
		UpcA2Extension,
		UpcA2Description,
		Ean128,
		GS1DataBarOmnidirectionalWithCCAB,
		GS1DataBarTrancatedWithCCAB,
		GS1DataBarStackedWithCCAB,
		GS1DataBarStackedOmnidirectionalWithCCAB,
		GS1DataBarLimitedWithCCAB,
		/// <summary>
		/// The two expanded members take 43 and 44. UpcAWithCCAB then restarts at 37, so the next
		/// six members fill 37 to 42.
		/// </summary>
		GS1DataBarExpandedWithCCAB = 43,
		GS1DataBarExpandedStackedWithCCAB = 44,
		UpcAWithCCAB = 37,
		UpcEWithCCAB,
		Ean13WithCCAB,
		Ean8WithCCAB,
		UccEan128WithCCAB,
		UccEan128WithCCC,
		/// <summary>
		/// Numbers 45 to 50 are unnamed, and Pdf417 through GS1DataBarExpandedStacked run from 51
		/// to 67.
		/// </summary>
		Pdf417 = 51,
		DataMatrix,
		VeryCode,
		QR1,
		QR2,
		MicroQR,
		MaxiCode,
		SecurityQR,
		GS1DataMatrix,
		MicroPDF,
		GS1DataBarOmnidirectional,
		GS1DataBarTrancated,
		GS1DataBarStacked,
		GS1DataBarStackedOmnidirectional,
		GS1DataBarLimited,
		GS1DataBarExpanded,
		GS1DataBarExpandedStacked,
		// Further names the converter (MLConvert) reads.
		AZTEC_CODE = 68,
		Codabar,
		Codabar_Abc,
		Code_128,
		Code_2_of5,
		Code_2_of5CD,
		Code_2_of5Index,
		Code_2_of5K,
		Code_2_of5SJ,
		Code_39_std,
		Code_93,
		Data_Matrix_ECCxx,
		Ean_128,
		EcoCode,
		GS1_128_CC_AB,
		GS1_128_CC_C,
		GS1_DATABAR_EXP,
		GS1_DATABAR_EXP_CC,
		GS1_DATABAR_EXP_STACKED,
		GS1_DATABAR_EXP_STACKED_CC,
		GS1_DATABAR_LIM,
		GS1_DATABAR_LIM_CC,
		GS1_DATABAR_OMNI,
		GS1_DATABAR_OMNI_CC,
		GS1_DATABAR_STACKED,
		GS1_DATABAR_STACKEDOMNI,
		GS1_DATABAR_STACKEDOMNI_CC,
		GS1_DATABAR_STACKED_CC,
		GS1_DATABAR_TRUNCATED,
		GS1_DATABAR_TRUNCATED_CC,
		Interleave_2_of5,
		JAN13_CC,
		JAN8_CC,
		JAPANESEPOST,
		Jan13_Ean13,
		Jan13_Ean13_Bottom,
		Jan13_Ean13_Top,
		Jan14_Ean14,
		Jan8_Ean8,
		Jan8_Ean8_Bottom,
		Jan8_Ean8_Top,
		LapidCode,
		MICRO_QR_CODE,
		Matrix_2_of5,
		Maxi_code,
		Mic_pdf_417,
		NW_7,
		POSTNET,
		Pdf_417,
		QR_Model2,
		Set_A,
		Set_B,
		Set_C,
		UPCA_CC,
		UPCA_UCCEC1,
		UPCA_UCCEC1_Bottom,
		UPCA_UCCEC1_Top,
		UPCE_CC,
		UPCE_UCCEC1,
		UPCE_UCCEC1_Bottom,
		UPCE_UCCEC1_Top
	};

	public enum BarcodeCommandTypes
	{
		Standard = 0,
		Special
	};

	public enum IMarkSensorTypes
	{
		BottomAlignment,
		TopAlignment,
		CenterAlignment
	};

	public enum ReverseTypes
	{
		Standard,
		Black
	};

	public enum BasePointTypes
	{
		Right,
		Left,
		Center
	};

	public enum CounterInvalidLengthTypes
	{
		InvalidLowerDigit,
		ValidUpperLength
	};
}
}
}
