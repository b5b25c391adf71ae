namespace Telrivia
{
namespace MultiLabelist
{
namespace LayoutFile
{
	/// <summary>
	/// Each enum here starts at 0 unless a value is given, so a zero-filled field reads as the
	/// first member. Reordering members renumbers every member after them.
	/// </summary>
	public enum JudgeTypes
	{
		Including,
		Excluding,
		Invalidating,
		// Further names the converter (MLConvert) reads.
		Eq = 3,
		Include,
		None
	};

	public enum PrintModes
	{
		AllPages,
		PageRange,
		Page,
		Row,
		Search,
		// Further names the converter (MLConvert) reads.
		Preview = 5,
		PrintAndPreview,
		Printing,
		Repeat,
		Reprint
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
		Global,
		// Further names the converter (MLConvert) reads.
		AbsolutePath = 2,
		CurrentFormat,
		Fixed,
		FormCommon,
		InputVariable,
		ItemIndependence,
		Label,
		Layout,
		ReferenceLayout,
		ReferenceLocationTypesFixed,
		User,
		サブフォルダ
	};

	public enum PrintDirections
	{
		Forward,
		Backward,
		// Further names the converter (MLConvert) reads.
		Ascending = 2
	};

	public enum RedAreaTypes
	{
		Whole,
		LeftSide,
		RightSide,
		// Further names the converter (MLConvert) reads.
		BlockLeft = 3,
		HeadBlock,
		RedArea
	};

	public enum LineTypes
	{
		Solid,
		Dot,
		Dash,
		DashDot,
		// Further names the converter (MLConvert) reads.
		Broken = 4,
		CenterLine,
		Dotted,
		LedgeLine,
		Normal,
		PerfectCircle,
		SmootDot
	};

	public enum LinePatterns
	{
		Black,
		Gray1,
		Gray2,
		Gray3,
		// Further names the converter (MLConvert) reads.
		Horizontal = 4,
		Vertical,
		White
	};

	public enum LineDirections
	{
		Vertical,
		Horizontal,
		// Further names the converter (MLConvert) reads.
		HorizontalLine = 2,
		VialLine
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
		HalfTop,
		// Further names the converter (MLConvert) reads.
		All = 9,
		Bottom,
		Left,
		OpenBottom,
		OpenLeft,
		OpenRight,
		OpenUP,
		Right,
		UP
	};

	public enum BitmapLoadTypes
	{
		Import,
		FileName
	};

	public enum FigureTypes
	{
		Line,
		Circle,
		Triangle,
		Oval,
		// Further names the converter (MLConvert) reads.
		Ledge = 4
	};

	public enum PrintColors
	{
		Black,
		Red,
		// Further names the converter (MLConvert) reads.
		Gray = 2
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
		/// The explicit 9 leaves 4 to 8 unnamed, so casting one of those numbers gives a value that
		/// matches no member.
		/// </summary>
		Specified = 9,
		// Further names the converter (MLConvert) reads.
		BarRatio2To1 = 10,
		BarRatio2To5To1,
		BarRatio3To1,
		BarRatioFixedInGS1Databar,
		BarRatioFixedInSymbolSettings
	};

	public enum CheckDigitComplementTypes
	{
		Complement,
		NonComplement,
		// Further names the converter (MLConvert) reads.
		Add = 2,
		Standard
	};

	public enum CheckDigitAdditionTypes
	{
		Division,
		Bulk,
		LastDigit,
		Number,
		// Further names the converter (MLConvert) reads.
		Add = 4,
		EvenPlaceMultiply,
		Ignore,
		MeshCodeWeight,
		Modulus,
		OddPlaceMultiply,
		OriginalWeight,
		Subtract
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
		Parity,
		// Further names the converter (MLConvert) reads.
		ATypeAutomatic = 11,
		BTypeAutomatic,
		CTypeAutomatic,
		CodabarAutomatic,
		Code32Automatic,
		Custom,
		CustomInsert,
		DecimalAutomatic,
		EAN_JAN_7,
		EAN_JAN_8,
		GSTypeAutomatic,
		None,
		Original,
		Original1,
		Original2,
		PZN,
		TfGTIN_Modulus_10,
		VariableLengthWeight10_Room11,
		VariableLengthWeight10_Room11_CUST,
		VariableLengthWeight2_Room10,
		VariableLengthWeight3_Room10,
		VariableLengthWeight3_Room10_ForIATA
	};

	public enum CheckDigitReplacementTypes
	{
		ReplaceBy0,
		ReplaceBy1,
		ErrorJudgment,
		Other,
		// Further names the converter (MLConvert) reads.
		NoLeftZeroSuppression = 4,
		NonZeroSupression,
		NotRepplaced,
		OnlyInsert,
		PostalAlgorithm,
		WithoutCheckDigitCharacter,
		ZeroSupression,
		ZipNumber
	};

	public enum MaxiModes
	{
		/// <summary>
		/// All values are explicit and skip 0, 1 and 5, so default(MaxiModes) is 0 and names no
		/// member.
		/// </summary>
		DeliveryNumeric = 2,
		DeliveryAlphaNumeric = 3,
		Standard = 4,
		Reader = 6,
		// The names the converter (MLConvert) reads these modes by.
		Mode2 = DeliveryNumeric,
		Mode3 = DeliveryAlphaNumeric,
		Mode4 = Standard,
		Mode6 = Reader
	};

	public enum CommandTypes
	{
		Text,
		Graphic,
		// Further names the converter (MLConvert) reads.
		Free = 2,
		Image
	};

	public enum ModeTableTypes
	{
		Alnum10,
		Numeric18
	};

	public enum PitchTypes
	{
		Fixed,
		Even,
		// Further names the converter (MLConvert) reads.
		EqualInterval = 2
	};

	public enum CharacterTypes
	{
		SingleByte,
		DoubleByte,
		// Further names the converter (MLConvert) reads.
		SBC = 2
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
		SingleTag,
		// Further names the converter (MLConvert) reads.
		BlackBarSensor = 8,
		BlackLineSensor,
		ConinuousSheet,
		GapSensor,
		Infraredsensor,
		NonSensor,
		NotchSensor,
		ReflectiveSensor
	};

	public enum RfidInletTypes
	{
		ICode,
		TagIt,
		ICodeSli,
		TagitHfI,
		/// <summary>
		/// Fixed at 5, which leaves 4 unnamed.
		/// </summary>
		myd = 5,
		// Further names the converter (MLConvert) reads.
		Auto = 6,
		Cell,
		LabelTop,
		None,
		Other
	};

	public enum RotationTypes
	{
		Rotation0,
		Rotation90,
		Rotation180,
		Rotation270,
		// Further names the converter (MLConvert) reads.
		rot0 = Rotation0,
		rot90 = Rotation90,
		rot180 = Rotation180,
		rot270 = Rotation270,
		ClockWise0 = 4,
		ClockWise180
	};

	public enum PrinterDriverTypes
	{
		Universal,
		Private
	};

	public enum DataFormatTypes
	{
		Normal,
		Binary,
		// Further names the converter (MLConvert) reads.
		Ascii = 2,
		Hexadecimal
	};

	public enum EditViewTypes
	{
		None,
		Price,
		CheckDigit,
		Calculation,
		PriceExponent,
		DateTime,
		SheetCount,
		// Further names the converter (MLConvert) reads.
		Arithmetic = 7,
		Date,
		GapOut,
		Hidden,
		Normal,
		PriceValidation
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
		/// MergeString is 13, so 14 has no name, and the three Ean128 members are 15, 16 and 17.
		/// </summary>
		Ean128ApplicationIdentifier = 15,
		Ean128Variable,
		Ean128String,
		// Further names the converter (MLConvert) reads.
		AIVariable = 18,
		Alias,
		COM,
		Calculate,
		Companion,
		Copy,
		DBCopy,
		DataString,
		Database,
		DateTimeCopy,
		DateTimeCopyConstant,
		Driver,
		ExtendedInput,
		ExternalDevice,
		ForceInput,
		Graphic,
		IncrementCounter,
		Line,
		MPCCarriageShape,
		Merge,
		Parts,
		PrintingTime,
		Process,
		Symbol,
		System,
		Template,
		TimeSettings,
		UnformattedInput,
		User,
		VoiceActor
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
		Special,
		// Further names the converter (MLConvert) reads.
		AreaLineCount = 5,
		AreaWordCount,
		Normal,
		PriceCheckCode,
		PriceExponent,
		Ruby
	};

	public enum VariableDivideTypes
	{
		None = 0,
		Trim,
		Alignment,
		CrossCheck,
		// Further names the converter (MLConvert) reads.
		Compare = 4,
		RemoveChar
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
		Exact,
		// Further names the converter (MLConvert) reads.
		DoubleByte = 3,
		SingleByte
	};

	public enum VariableInputTypes
	{
		String = 0,
		Counter,
		DateTime,
		Graphic,
		Eudc,
		Binary,
		Data,
		// Further names the converter (MLConvert) reads.
		Advanced = 7,
		AlphaNumeric,
		AutomaticSequence,
		Cut,
		FormattedAlphaNumeric,
		FormattedKana,
		JobInstructionDate,
		Kanji,
		Peel,
		Sequence,
		Shared,
		Sheet,
		SkipInput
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
		All,
		// Further names the converter (MLConvert) reads.
		Clock_year_month_day_IgnoreDelimiter = 8,
		Date_Zero_Supplement,
		Hour_Zero_Supplement,
		Minu_Zero_supplement,
		Month_Zero_Supplement,
		Week_Numerical_value,
		Year_Low,
		Year_full
	};

	public enum VariableArithmeticDataTypes
	{
		Value,
		Variable,
		// Further names the converter (MLConvert) reads.
		Constant = 2
	};

	public enum AlignmentTypes
	{
		None = 0,
		Right,
		Left,
		Center,
		// Further names the converter (MLConvert) reads.
		BothAlignment = 4,
		CenterAlignmentType,
		LeftAlignmentType,
		NotAlignment,
		RemoveAlignmentType,
		RightAlignmentType
	};

	public enum ArithmeticRoundingPointTypes
	{
		OneDecimalPlace = 0,
		OnesPlace,
		TensPlace,
		HundredsPlace,
		// Further names the converter (MLConvert) reads.
		Free = 4,
		Hundred,
		Hundreds,
		Ones,
		Ten,
		Tens,
		Unit
	};

	public enum TaxCalculationTypes
	{
		None = 0,
		TaxIncludedPrice,
		TaxExcludedPrice,
		ExcludedTax,
		IncludedTax,
		// Further names the converter (MLConvert) reads.
		NoCalculation = 5,
		Nothing,
		OnlyTax,
		OnlyTaxInclude,
		TaxExclude,
		TaxInclude
	};

	public enum TaxRateTypes
	{
		TaxRate1,
		TaxRate2,
		// Further names the converter (MLConvert) reads.
		Tax1 = 2
	};

	public enum TaxRoundingTypes
	{
		RoundDown,
		RoundUp,
		RoundUpNearest,
		RoundDownNearest,
		// Further names the converter (MLConvert) reads.
		AddUp = 4,
		BanquersRounding,
		Omit
	};

	/// <summary>
	/// Shares numbers with ArithmeticRoundingPointTypes for the common names and adds
	/// ThousandsPlace as 4.
	/// </summary>
	public enum TaxRoundingPointTypes
	{
		OneDecimalPlace = 0,
		OnesPlace,
		TensPlace,
		HundredsPlace,
		ThousandsPlace,
		// Further names the converter (MLConvert) reads.
		Hyaku = 5,
		Ichi,
		Man,
		Sen,
		Ten
	};

	public enum ExponentRoundingPriorityTypes
	{
		Exponent = 0,
		Length,
		// Further names the converter (MLConvert) reads.
		Continue = 2,
		Round,
		RoundDown,
		Stop
	};

	public enum ExponentPositions
	{
		Head = 0,
		TailEnd,
		// Further names the converter (MLConvert) reads.
		Comma = 2,
		Exponent,
		Maximum,
		Minimum
	};

	/// <summary>
	/// Fixed is 1 here but 0 in SheetCountCalc2Types, and Variable is 2 here but 1 there, so
	/// convert between them by name, not by number.
	/// </summary>
	public enum SheetCountCalc1Types
	{
		Input,
		Fixed,
		Variable,
		// Further names the converter (MLConvert) reads.
		FixedValue = 3,
		InputVariable
	};

	public enum SheetCountCalc2Types
	{
		Fixed,
		Variable,
		// Further names the converter (MLConvert) reads.
		FixedValue = 2
	};

	public enum CounterTypes
	{
		Command = 0,
		Internal,
		AnyString,
		// Further names the converter (MLConvert) reads.
		Layout = 3,
		Printer
	};

	public enum CounterSaveTypes
	{
		NoSave = 0,
		Save,
		Discriminant,
		// Further names the converter (MLConvert) reads.
		CounterValueOnly = 3,
		None,
		SpecifyValueUse
	};

	public enum CounterModes
	{
		SpecifiedSheetCount = 0,
		Item,
		Interlock,
		Row,
		// Further names the converter (MLConvert) reads.
		EachJudge = 4,
		EachPrint,
		JudgeNone,
		PrinterSetupCounts
	};

	public enum CounterNotationSystemTypes
	{
		Base10 = 0,
		Base16,
		Base36,
		BaseAny,
		// Further names the converter (MLConvert) reads.
		Alphabet = 4,
		Decimal,
		Hexadecimal,
		Other
	};

	public enum PrintableTypes
	{
		/// <summary>
		/// The two negative values sit below Hide (0) and Printing (1). The default is Hide, and a
		/// test such as value &gt; 0 holds only for Printing.
		/// </summary>
		Tax = -2,
		Condition = -1,
		Hide,
		Printing,
		// Further names the converter (MLConvert) reads.
		Always = 2,
		Masked,
		No,
		Yes
	};

	public enum DateTimeTypes
	{
		System = 0,
		Base,
		// Further names the converter (MLConvert) reads.
		Serial = 2,
		WeekDay
	};

	public enum DateTimeErapseTypes
	{
		FixedValue = 0,
		Reference,
		// Further names the converter (MLConvert) reads.
		Constant = 2
	};

	public enum DateTimeErapseParts
	{
		Year = 0,
		Month,
		Day,
		Hour,
		Minute,
		// Further names the converter (MLConvert) reads.
		MIN = 5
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
		UserSpecified,
		// Further names the converter (MLConvert) reads.
		Auto = 2,
		Input
	};

	public enum GraphicDataTypes
	{
		Fixed = 0,
		Variable,
		Registered,
		// Further names the converter (MLConvert) reads.
		Call = 3,
		File
	};

	public enum GraphicLoadTypes
	{
		Import,
		FileName,
		// Further names the converter (MLConvert) reads.
		External = 2,
		Internal
	};

	public enum GraphicSizeModes
	{
		SpecifiedSize,
		OriginalSize,
		SpecifiedRatio,
		HighQualityOriginalSize,
		// Further names the converter (MLConvert) reads.
		Actual = 4,
		Exactly,
		FitScale,
		Scale
	};

	public enum VariableGraphicTypes
	{
		Name,
		FileName,
		// Further names the converter (MLConvert) reads.
		GraphicData = 2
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
		DigitalMark,
		// Further names the converter (MLConvert) reads.
		Text = 10
	};

	public enum PrintedStatusSaveModes
	{
		AllPrinted = 0,
		NotPrinted,
		Printed,
		// Further names the converter (MLConvert) reads.
		Cancel = 3,
		End,
		Print
	};

	public enum DigitalMarkKinds
	{
		Rectangle,
		Box,
		Bitmap
	};

	/// <summary>
	/// The suffix is the share of codewords each QR level can restore: 7, 15, 25 and 30 percent.
	/// </summary>
	public enum QRErrorCorrectionLevels
	{
		Low_7,
		Middle_15,
		Quality_25,
		High_30,
		// Further names the converter (MLConvert) reads.
		High = 4,
		Low,
		Maximum,
		Normal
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
		MeatStandardDetail,
		// Further names the converter (MLConvert) reads.
		A = 6,
		B,
		C,
		D,
		E
	};

	public enum InputAvailabilityTypes
	{
		Available = 0,
		Unavailable,
		Hidden,
		// Further names the converter (MLConvert) reads.
		All = 3,
		Printer
	};

	public enum LayoutInputTypes
	{
		Normal = 0,
		LayoutName,
		TotalSheetCount,
		Special,
		// Further names the converter (MLConvert) reads.
		LD = 4,
		LN,
		LayoutNameVariable,
		Local,
		NormalVariable,
		PrintName,
		RirekiLayout,
		RirekiSheet,
		TP,
		TotalCount,
		TotalLabels,
		TotalSheetsCountVariable,
		Variable
	};

	public enum InputObjectTypes
	{
		Edit = 0,
		Font,
		Line,
		Graphic,
		Command,
		// Further names the converter (MLConvert) reads.
		Figure = 5,
		Graphics,
		InputEdit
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
		ApplicationIdentifier,
		// Further names the converter (MLConvert) reads.
		AISymbol = 3,
		FixString
	};

	public enum InputLocationTypes
	{
		Header = 0,
		Row
	};

	/// <summary>
	/// Numbered opposite to DataFormatTypes: here Binary is 0 and Normal is 1, so converting
	/// between the two by number swaps the meaning.
	/// </summary>
	public enum InputDataFormats
	{
		Binary,
		Normal,
		// Further names the converter (MLConvert) reads.
		double_byte_kata_kanji = 2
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
		Special,
		// Further names the converter (MLConvert) reads.
		AllCheck = 16,
		CheckDigit1PieceYama,
		ChecktableCheck,
		ExponentCheck,
		None,
		RequiredType0,
		RequiredType1,
		RequiredType2,
		RequiredType3,
		SpecialCheckData,
		TypeCheckAlphabetKana,
		TypeCheckAlphabetNumber,
		TypeCheckKana,
		TypeCheckNumber,
		TypeCheckPrice,
		UserDefinedCheck
	};

	public enum InputGraphicTypes
	{
		FileName = 0,
		Import,
		// Further names the converter (MLConvert) reads.
		Database = 2,
		File
	};

	public enum InputLineTypes
	{
		VerticalLine,
		HorizontalLine,
		Frame
	};

	/// <summary>
	/// Has no RoundDownNearest, unlike TaxRoundingTypes, and the three shared names keep the same
	/// numbers.
	/// </summary>
	public enum RoundingTypes
	{
		RoundDown,
		RoundUp,
		RoundUpNearest,
		// Further names the converter (MLConvert) reads.
		Down = 3,
		FourSetFiveEnter,
		Round,
		RoundOff,
		Up
	};

	public enum CheckTableCells
	{
		Condition1,
		Condition2,
		Condition3,
		Condition4,
		Condition5,
		// The names the converter (MLConvert) reads these cells by.
		チェック1 = Condition1,
		チェック2 = Condition2,
		チェック3 = Condition3,
		チェック4 = Condition4,
		チェック5 = Condition5
	};

	public enum TableKeyTypes
	{
		String,
		Number,
		// Further names the converter (MLConvert) reads.
		Check = 2,
		Input,
		Value,
		Variable,
		Ｎｏ
	};

	public enum TableCells
	{
		ConversionA,
		ConversionB,
		ConversionC,
		ConversionD,
		ConversionE,
		// The names the converter (MLConvert) reads these cells by.
		データＡ = ConversionA,
		データＢ = ConversionB,
		データＣ = ConversionC,
		データＤ = ConversionD,
		データＥ = ConversionE
	};

	public enum TableViewTypes
	{
		None,
		EditConversion,
		InputConversion,
		// Further names the converter (MLConvert) reads.
		Dynamic = 3,
		Static,
		Table,
		_NA
	};

	public enum HeadTailPrintModes
	{
		EveryPrintOperation,
		EverySortCut,
		// Further names the converter (MLConvert) reads.
		BothEnds = 2
	};

	/// <summary>
	/// Default is 0 and None is 1, so an unset field means Default, not None.
	/// </summary>
	public enum SortCutPositions
	{
		Default,
		None,
		Row,
		Page,
		Item,
		PrintOperation,
		Specified,
		// Further names the converter (MLConvert) reads.
		Center = 7,
		LeftBackward,
		LeftForward,
		RightBackward,
		RightForward,
		TopBackward,
		TopForward
	};

	public enum InputGridIntervals
	{
		NoGrid,
		Interval8,
		Interval16,
		// Further names the converter (MLConvert) reads.
		Fine = 3,
		None,
		Normal
	};

	public enum AutoStartStopBehaviors
	{
		NoAddition,
		Addition,
		// Further names the converter (MLConvert) reads.
		Applied = 2,
		Use
	};

	public enum InputCheckModes
	{
		Printing,
		Inputting,
		// Further names the converter (MLConvert) reads.
		Execution = 2
	};

	public enum SheetPurposes
	{
		Normal,
		Header,
		Tail,
		// Further names the converter (MLConvert) reads.
		Global = 3,
		MAIEGAMI,
		None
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
		GlobakCheck,
		// Further names the converter (MLConvert) reads.
		Global = 4,
		GlobalCheckSheet,
		LayoutHeadTail,
		NORMAL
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
		WhiteShadowOblique,
		// Further names the converter (MLConvert) reads.
		Bottom = 10,
		Left,
		LowerLeft,
		LowerRight,
		Original1,
		Original2,
		Right,
		Upper,
		UpperLeft,
		UpperRight
	};

	public enum ZoomModes
	{
		Normal,
		Real,
		// Further names the converter (MLConvert) reads.
		Screen = 2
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
		Modulo,
		// Further names the converter (MLConvert) reads.
		Mod = 5,
		Remainder,
		Subtract,
		Surplus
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
		Prefix,
		// Further names the converter (MLConvert) reads.
		NotAdd = 3
	};
}
}
}
