/*
 * Defines layout-side enumerations in Telrivia.MultiLabelist.LayoutFile: named integer sets for
 * print ranges, drawing objects, variables, check digits, counters, tax, dates, input checks and
 * tables, with no methods or state. Unless a value is written, each member is one more than the
 * one before it, starting at 0, so a member's stored number depends on its position, and inserting
 * or reordering members changes every later value. Several enums repeat member names found in
 * others but with different numbers, so values must be matched by name, not by casting the
 * integer.
 */
namespace Telrivia
{
namespace MultiLabelist
{
namespace LayoutFile
{
	public enum JudgeTypes
	{
		Including,
		Excluding,
		Invalidating
	};

	/// <summary>
	/// Page is 2 and Row is 3 here, whereas SearchModes gives Page 0 and Row 1, so casting one
	/// enum's integer to the other gives a different member.
	/// </summary>
	public enum PrintModes
	{
		AllPages,
		PageRange,
		Page,
		Row,
		Search
	};

	public enum PositionTypes
	{
		Absolute,
		Relative
	};

	public enum PathTypes
	{
		Absolute,
		Relative
	};

	public enum ReferenceLocationTypes
	{
		Local,
		Global
	};

	public enum PrintDirections
	{
		Forward,
		Backward
	};

	public enum RedAreaTypes
	{
		Whole,
		LeftSide,
		RightSide
	};

	public enum LineTypes
	{
		Solid,
		Dot,
		Dash,
		DashDot
	};

	public enum LinePatterns
	{
		Black,
		Gray1,
		Gray2,
		Gray3
	};

	public enum LineDirections
	{
		Vertical,
		Horizontal
	};

	public enum ArcTypes
	{
		Full,
		QuarterRightTop,
		QuarterRightBottom,
		QuarterLeftBottom,
		QuarterLeftTop,
		HalfRight,
		HalfBottom,
		HalfLeft,
		HalfTop
	};

	public enum BitmapLoadTypes
	{
		/// <summary>
		/// Same members in the same order as GraphicLoadTypes, with Import 0 and FileName 1;
		/// InputGraphicTypes uses the opposite numbering.
		/// </summary>
		Import,
		FileName
	};

	public enum FigureTypes
	{
		Line,
		Circle,
		Triangle,
		Oval
	};

	public enum PrintColors
	{
		Black,
		Red
	};

	public enum ThermalActivityPatterns
	{
		WholeArea,
		Pattern1,
		Pattern2,
		Pattern3
	};

	public enum DataTypes
	{
		Fixed,
		Variable
	};

	public enum BarRatioTypes
	{
		Narrow1_Wide2,
		Narrow1_Wide3,
		Narrow2_Wide5,
		Narrow3_Wide7,		

		/// <summary>
		/// Specified is fixed at 9, so 4 through 8 have no member; the four ratio members take 0 to
		/// 3 in declaration order.
		/// </summary>
		Specified = 9
	};

	public enum CheckDigitComplementTypes
	{
		Complement,
		NonComplement
	};

	public enum CheckDigitAdditionTypes
	{
		Division,
		Bulk,
		LastDigit,
		Number
	};

	public enum CheckDigitTypes
	{
		Jan,
		NW7,
		Code39,
		Code93,
		Code128,
		UpcE,
		Modulus11,
		Check7,
		Check9,
		Special,
		Parity
	};

	public enum CheckDigitReplacementTypes
	{
		ReplaceBy0,
		ReplaceBy1,
		ErrorJudgment,
		Other
	};

	public enum MaxiModes
	{
		/// <summary>
		/// Every member has an explicit value and none is 0, so default(MaxiModes) and any unset
		/// field of this type hold 0, which matches no name; 1 and 5 are unnamed too.
		/// </summary>
		DeliveryNumeric = 2,
		DeliveryAlphaNumeric = 3,
		Standard = 4,
		Reader = 6
	};

	public enum CommandTypes
	{
		Text,
		Graphic
	};

	public enum ModeTableTypes
	{
		Alnum10,
		Numeric18
	};

	public enum PitchTypes
	{
		Fixed,
		Even
	};

	public enum CharacterTypes
	{
		SingleByte,
		DoubleByte
	};

	public enum SheetTypes
	{
		IMarkLabel,
		GapLabel,
		CenterHoleTag,
		SideHoleTag,
		RAngleTag,
		IMarkTag,
		SingleThreadTag,
		SingleTag
	};

	public enum RfidInletTypes
	{
		ICode,
		TagIt,
		ICodeSli,
		TagitHfI,
		/// <summary>
		/// myd is fixed at 5, leaving 4 without a member after TagitHfI at 3.
		/// </summary>
		myd = 5
	};

	public enum RotationTypes
	{
		Rotation0,
		Rotation90,
		Rotation180,
		Rotation270
	};

	public enum PrinterDriverTypes
	{
		Universal,
		Private
	};

	/// <summary>
	/// Normal is 0 and Binary is 1 here, but InputDataFormats declares Binary 0 and Normal 1, so an
	/// integer cast between the two swaps the meaning.
	/// </summary>
	public enum DataFormatTypes
	{
		Normal,
		Binary
	};

	public enum EditViewTypes
	{
		None,
		Price,
		CheckDigit,
		Calculation,
		PriceExponent,
		DateTime,
		SheetCount
	};

	public enum EditViewPositions
	{
		Top,
		Bottom,
		Left,
		Right
	};

	public enum VariableTypes
	{
		Input,
		Fixed,
		Eudc,
		CopiedBeforeEdit,
		CopiedAfterEdit,
		Calculation,
		Divide,
		Join,
		DateTime,
		Counter,
		SheetCount,
		Ean128,
		MergeVariable,
		MergeString,
		/// <summary>
		/// MergeString ends the implicit run at 13 and Ean128ApplicationIdentifier is set to 15, so
		/// 14 is unnamed and the two members after it take 16 and 17.
		/// </summary>
		Ean128ApplicationIdentifier = 15,
		Ean128Variable,
		Ean128String
	};

	public enum VariableCopyTypes
	{
		Position = 0,
		Length
	};

	public enum VariableCalculationTypes
	{
		CheckDigit = 0,
		PriceCheck,
		Exponent,
		Arithmetic,
		Special
	};

	public enum VariableDivideTypes
	{
		None = 0,
		Trim,
		Alignment,
		CrossCheck
	};

	public enum SearchModes
	{
		Page = 0,
		Row
	};

	public enum ReplaceTypes
	{
		FromHead = 0,
		FromTailEnd,
		Exact
	};

	public enum VariableInputTypes
	{
		String = 0,
		Counter,
		DateTime,
		Graphic,
		Eudc,
		Binary,
		Data
	};

	public enum VariableDateTimeParts
	{
		Year4 = 0,
		Year2,
		Month,
		Day,
		Hour,
		Minute,
		DayOfWeek,
		All
	};

	public enum VariableArithmeticDataTypes
	{
		Value,
		Variable
	};

	public enum AlignmentTypes
	{
		None = 0,
		Right,
		Left,
		Center
	};

	public enum ArithmeticRoundingPointTypes
	{
		OneDecimalPlace = 0,
		OnesPlace,
		TensPlace,
		HundredsPlace
	};

	public enum TaxCalculationTypes
	{
		None = 0,
		TaxIncludedPrice,
		TaxExcludedPrice,
		ExcludedTax,
		IncludedTax,
	};

	public enum TaxRateTypes
	{
		TaxRate1,
		TaxRate2
	};

	/// <summary>
	/// RoundDown, RoundUp and RoundUpNearest hold 0 to 2, as in RoundingTypes; RoundDownNearest at
	/// 3 exists only here.
	/// </summary>
	public enum TaxRoundingTypes
	{
		RoundDown,
		RoundUp,
		RoundUpNearest,
		RoundDownNearest
	};

	/// <summary>
	/// Matches ArithmeticRoundingPointTypes for 0 to 3 and adds ThousandsPlace as 4.
	/// </summary>
	public enum TaxRoundingPointTypes
	{
		OneDecimalPlace = 0,
		OnesPlace,
		TensPlace,
		HundredsPlace,
		ThousandsPlace
	};

	public enum ExponentRoundingPriorityTypes
	{
		Exponent = 0,
		Length
	};

	public enum ExponentPositions
	{
		Head = 0,
		TailEnd
	};

	public enum SheetCountCalc1Types
	{
		Input,
		Fixed,
		Variable
	};

	public enum SheetCountCalc2Types
	{
		Fixed,
		Variable
	};

	public enum CounterTypes
	{
		Command = 0,
		Internal,
		AnyString
	};

	public enum CounterSaveTypes
	{
		NoSave = 0,
		Save,
		Discriminant
	};

	public enum CounterModes
	{
		SpecifiedSheetCount = 0,
		Item,
		Interlock,
		Row
	};

	public enum CounterNotationSystemTypes
	{
		Base10 = 0,
		Base16,
		Base36,
		BaseAny
	};

	public enum PrintableTypes
	{
		/// <summary>
		/// Values run Tax -2, Condition -1, Hide 0, Printing 1, so the default value of a field of
		/// this type is Hide and only Printing is above zero.
		/// </summary>
		Tax = -2,
		Condition = -1,
		Hide,
		Printing
	};

	public enum DateTimeTypes
	{
		System = 0,
		Base
	};

	/// <summary>
	/// Year, Month and Day hold 0 to 2 here just as in DateTimeParts, so a DateTimeParts value
	/// casts to the member of the same name; Hour and Minute have no counterpart there.
	/// </summary>
	public enum DateTimeErapseTypes
	{
		FixedValue = 0,
		Reference
	};

	public enum DateTimeErapseParts
	{
		Year = 0,
		Month,
		Day,
		Hour,
		Minute
	};

	public enum DateTimeParts
	{
		Year = 0,
		Month,
		Day
	};

	public enum ExternalFileTypes
	{
		Fixed,
		Variable
	};

	public enum ExternalFileModes
	{
		Automatic,
		UserSpecified
	};

	public enum GraphicDataTypes
	{
		Fixed = 0,
		Variable,
		Registered
	};

	public enum GraphicLoadTypes
	{
		Import,
		FileName
	};

	public enum GraphicSizeModes
	{
		SpecifiedSize,
		OriginalSize,
		SpecifiedRatio,
		HighQualityOriginalSize
	};

	public enum VariableGraphicTypes
	{
		Name,
		FileName
	};

	public enum LayoutObjectTypes
	{
		String,
		Barcode,
		Graphic,
		Line,
		Box,
		Figure,
		Reverse,
		Red,
		Command,
		DigitalMark
	};

	public enum PrintedStatusSaveModes
	{
		AllPrinted = 0,
		NotPrinted,
		Printed
	};

	public enum DigitalMarkKinds
	{
		Rectangle,
		Box,
		Bitmap
	};

	/// <summary>
	/// Members take 0 to 3 in declaration order; the numbers in the names are part of the names,
	/// not the stored values.
	/// </summary>
	public enum QRErrorCorrectionLevels
	{
		Low_7,
		Middle_15,
		Quality_25,
		High_30
	};

	public enum QRConnectionModes
	{
		Normal,
		Connection
	};

	public enum GS1FormatTypes
	{
		Custom = 0,
		MedicalBatchNumber,
		MedicalSerialNumber,
		MeatStandardBase,
		MeatStandardSub,
		MeatStandardDetail
	};

	public enum InputAvailabilityTypes
	{
		Available = 0,
		Unavailable,
		Hidden
	};

	public enum LayoutInputTypes
	{
		Normal = 0,
		LayoutName,
		TotalSheetCount,
		Special
	};

	public enum InputObjectTypes
	{
		Edit = 0,
		Font,
		Line,
		Graphic,
		Command
	};

	public enum InputVariableTypes
	{
		Normal = 0,
		RegisteredGraphic,
		GraphicFileName,
		Eudc
	};

	public enum MergeTypes
	{
		Variable = 0,
		FixedString,
		ApplicationIdentifier
	};

	public enum InputLocationTypes
	{
		Header = 0,
		Row
	};

	public enum InputDataFormats
	{
		Binary,
		Normal
	};

	public enum InputDataCheckTypes
	{
		DontCare = 0,
		Numeric,
		Alphabetic,
		AlphabeticNumeric,
		SingleByteCharacter,
		DoubleByteCharacter,
		Required,
		CheckDigit,
		Table,
		Exponent,
		DateTime,
		Hexadecimal,
		Complete,
		Code39,
		NW7,
		Special
	};

	public enum InputGraphicTypes
	{
		/// <summary>
		/// FileName is 0 and Import is 1, the reverse of GraphicLoadTypes and BitmapLoadTypes.
		/// </summary>
		FileName = 0,
		Import
	};

	public enum InputLineTypes
	{
		VerticalLine,
		HorizontalLine,
		Frame
	};

	public enum RoundingTypes
	{
		RoundDown,
		RoundUp,
		RoundUpNearest
	};

	public enum CheckTableCells
	{
		Condition1,
		Condition2,
		Condition3,
		Condition4,
		Condition5
	};

	public enum TableKeyTypes
	{
		String,
		Number
	};

	public enum TableCells
	{
		ConversionA,
		ConversionB,
		ConversionC,
		ConversionD,
		ConversionE
	};

	public enum TableViewTypes
	{
		None,
		EditConversion,
		InputConversion
	};

	public enum HeadTailPrintModes
	{
		EveryPrintOperation,
		EverySortCut
	};

	/// <summary>
	/// Default is 0, so an unset value reads as Default rather than None, which is 1.
	/// </summary>
	public enum SortCutPositions
	{
		Default,
		None,
		Row,
		Page,
		Item,
		PrintOperation,
		Specified
	};

	public enum InputGridIntervals
	{
		NoGrid,
		Interval8,
		Interval16
	};

	public enum AutoStartStopBehaviors
	{
		NoAddition,
		Addition
	};

	public enum InputCheckModes
	{
		Printing,
		Inputting
	};

	public enum SheetPurposes
	{
		Normal,
		Header,
		Tail
	};

	public enum OutlineFontTypes
	{
		FixedPitch,
		Proportional,
		HorizontalKanji,
		VerticalKanji
	};

	public enum LayoutDataTypes
	{
		Layout,
		GlobalData,
		GlobalTable,
		GlobakCheck
	};

	public enum OutlineFontShapes
	{
		Standard,
		White,
		Gray1,
		Gray2,
		Gray3,
		Shadow,
		WhiteShadow,
		Reverse,
		Oblique,
		WhiteShadowOblique
	};

	public enum ZoomModes
	{
		Normal,
		Real
	};

	public enum ComparisonOperators
	{
		Equal,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual,
		Like
	};

	public enum ArithmeticOperators
	{
		Addition,
		Subtraction,
		Multiplication,
		Division,
		Modulo
	};

	public enum LogicalOperators
	{
		And,
		Or
	};

	public enum CharacterAdditionTypes
	{
		None = 0,
		Suffix,
		Prefix
	};
}
}
}
