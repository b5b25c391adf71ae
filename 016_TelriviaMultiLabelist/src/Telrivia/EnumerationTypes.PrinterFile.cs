/*
 * Defines printer-side enumerations in Telrivia.MultiLabelist.PrinterFile: named integer sets for
 * printer models, fonts, barcodes, sensors and related options, with no behaviour. Members count
 * up from 0 unless a value is written, so the explicit values below reorder the numbers or leave
 * gaps, and this shows whenever an integer is cast to one of these types.
 */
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
		/// VerticalAnkKanji is 11 and OutlineFixed restarts the count at 6, giving the outline
		/// members 6 to 9 and WindowsFont 10. The values 0 to 11 are each used once, but not in
		/// declaration order.
		/// </summary>
		VerticalAnkKanji = 11,
		OutlineFixed = 6,
		OutlineProportional,
		OutlineHorizontalKanji,
		OutlineVerticalKanji,
		WindowsFont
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
		/// These two take 43 and 44, then UpcAWithCCAB restarts at 37 and fills 37 to 42. Pdf417
		/// jumps to 51, so 45 to 50 have no member and a cast from those integers yields an unnamed
		/// value.
		/// </summary>
		GS1DataBarExpandedWithCCAB = 43,
		GS1DataBarExpandedStackedWithCCAB = 44,
		UpcAWithCCAB = 37,
		UpcEWithCCAB,
		Ean13WithCCAB,
		Ean8WithCCAB,
		UccEan128WithCCAB,
		UccEan128WithCCC,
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
		GS1DataBarExpandedStacked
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
