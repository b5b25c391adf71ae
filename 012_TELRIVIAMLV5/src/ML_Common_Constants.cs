/*
 * Status codes, edition and type selectors, and result values shared across the program as plain
 * enums, plus one interface for functions run on a list of string arguments. Most result and error
 * enums put OK or their neutral case at zero, so default(T) and unassigned fields read as that
 * value. Some enums continue past their last explicit number with implicit values, so inserting or
 * reordering members there shifts every later number. The three edition enums share names but not
 * numbers, so conversion between them must go by name.
 */
using System.Collections.Generic;

namespace TELRIVIA.MLV5
{
    public enum EnumCheckDateRangeError
    {
        OK = 0,
        FormatError = 1,
        GetDateExceptionError = 2,
        LowerError = 3,
        UpperError = 4,
    }

    public enum EnumCheckDigitError
    {
        OK = 0,
        LengthError = 1,
        DigitError = 2,
        CalculationError = 3,
        UnmatchError = 4,
    }

    public enum EnumCheckParamResult
    {
        OK = 0,
        Empty = 1,
        Format = 2,
        OutOfRange = 3,
        NotExist = 4,
        Unknown = 5,
    }

    public enum EnumCheckSpecialeError
    {
        OK = 0,
        VCodeDigitError = 1,
        VCodeAllLengthError = 2,
        VCodeCheckDigitError = 3,
        VCodeInvalidValueError = 4,
    }

    public enum EnumCheckTableError
    {
        OK = 0,
        GetCheckTableError = 1,
        GetTableError = 2,
        UnmatchError = 3,
    }

    /// <summary>
    /// Equal is zero, so a default-initialized comparison result reads as Equal rather than Past or
    /// Future.
    /// </summary>
    public enum EnumDateTimeCompareResult
    {
        Equal = 0,
        Past = 1,
        Future = 2,
    }

    /// <summary>
    /// Enterprise is 4 here but 0 in EnumHaspEdition and EnumOperateEdition, so an int cast from
    /// here maps Enterprise to Lite and Plus to Enterprise there.
    /// </summary>
    public enum EnumEdition
    {
        Plus = 0,
        Standard = 1,
        Designer = 2,
        Lite = 3,
        Enterprise = 4,
    }

    public enum EnumEncodingType
    {
        ANSI = 0,
        Unicode = 1,
        UTF_8 = 2,
    }

    public enum EnumExistsResult
    {
        Exist = 0,
        NotExist = 1,
        Error = 2,
    }

    public enum EnumFileDialogCustomFuncion
    {
        None = 0,
        Encoding = 1,
        ImageCompensation = 2,
    }

    public enum EnumFileType
    {
        /// <summary>
        /// Unknown is -1, so default(EnumFileType) is Layout, not Unknown; the V4 members sit at
        /// 100 to 104, apart from the 0 to 5 range.
        /// </summary>
        Unknown = -1,
        Layout = 0,
        HeadTail = 1,
        Global = 2,
        GlobalTable = 3,
        GlobalCheckTable = 4,
        Sort = 5,
        V4Layout = 100,
        V4Global = 101,
        V4GlobalTable = 102,
        V4CheckTable = 103,
        V4Sort = 104,
        // Named by MLDesign (014)
        Graphic,
        MCD,
        FormE,
        Overwrite,
        FMTset,
        Dat,
        ReferenceData,
        ReferenceDataInfoExt,
        ReferenceDataSystemInfo,
        UniqueIdManage,
        KnockOutPatternCheck,
        FormFile,
        GraphicFile,
        MarkupLanguage,
        MobileLabel,
        汎用基準,
    }

    public enum EnumHaspEdition
    {
        Enterprise = 0,
        Plus = 1,
        Standard = 2,
        Designer = 3,
        Lite = 4,
        /// <summary>
        /// Error takes the last number, 5, and has no counterpart in EnumEdition.
        /// </summary>
        Error = 5,
    }

    public enum EnumImageCompensation
    {
        None = 0,
        SimpleBinarization = 1,
        Halftone = 2,
    }

    public enum EnumInputCheckDateResult
    {
        OK = 0,
        FormatError = 1,
        YearError = 2,
        MonthError = 3,
        DayError = 4,
        HourError = 5,
        MinuteError = 6,
        WeekError = 7,
    }

    public enum EnumLicenseAuthResult
    {
        OK = 0,
        LicenseNotSelected = 1,
        HASPAuthFailed = 2,
        SoftwareKeyNotExistsFile = 3,
        SoftwareKeyInitialized = 4,
        SoftwareKeyDeactivated = 5,
        SoftwareKeyNotExistsKey = 6,
        SoftwareKeyNotFailLoadLicense = 7,
        SoftwareKeyInvalidSignature = 8,
        SoftwareKeyPublished = 9,
        SoftwareKeyExpired = 10,
        SoftwareKeyAuthFailed = 11,
        OnlineAuthFailed = 12,
        OnlineLicenseExpired = 13,
        OnlineEditionFailed = 14,
    }

    public enum EnumOperateEdition
    {
        Enterprise = 0,
        Plus = 1,
        Standard = 2,
        Designer = 3,
        Lite = 4,
        TrialPlus = 5,
        Trial = 6,
        Compact = 7,
        NotAllow = 8,
        // Named by MLDesign (014)
        PCConnectiveLight,
    }

    /// <summary>
    /// The aliases share values with OK and Cancel, so Enum.ToString or Enum.GetName on 0 or 1 may
    /// return either name; compare values, not names.
    /// </summary>
    public enum EnumResult
    {
        OK = 0,
        Cancel = 1,
        Error = 2,

        // Other names the callers use for the same results.
        Success = OK,
        E_CANCEL = Cancel,
    }

    public enum EnumSortOrder
    {
        /// <summary>
        /// None is 2, so default(EnumSortOrder) is Ascending, not None.
        /// </summary>
        Ascending = 0,
        Descending = 1,
        None = 2,
    }

    public enum EnumSortType
    {
        String = 0,
        Numeric = 1,
        DateTime = 2,
        Custom = 3,
    }

    public enum EnumSpecialEditResult
    {
        OK = 0,
        LoadFailed = 1,
        EditFailed = 2,
        Exception = 3,
    }

    public enum EnumSupportInfoLicenseType
    {
        None = 0,
        Evaluation = 1,
        Software = 2,
        HASP = 3,
        Online = 4,
    }

    public enum EnumTextChangingTrigger
    {
        /// <summary>
        /// None at zero and UnKnown at 10 are separate values, so a default trigger is None rather
        /// than UnKnown.
        /// </summary>
        None = 0,
        LengthTrim = 1,
        Paste = 2,
        Undo = 3,
        Redo = 4,
        Drop = 5,
        ListInput = 6,
        SetInitialValue = 7,
        SetAutoValue = 8,
        LoadEditor = 9,
        UnKnown = 10,
    }

    public enum EnumValidateResult
    {
        OK = 0,
        Empty = 1,
        MinLengthError = 2,
        MaxLengthError = 3,
        LengthError = 4,
        TypeError = 5,
        MinValueError = 6,
        MaxValueError = 7,
        NoExist = 8,
        OutOfDigitsAfterDecimalPoint = 9,
        /// <summary>空で、空を許す検証だった</summary>
        EmptyOK = 10,
        // Named by MLDesign (014)
        OK_NotExistFile,
        /// <summary>
        /// Implicit values continue from EmptyOK = 10: OK_NotExistFile 11, OK_EmptyText 12, NG 13,
        /// Error 14, ForceDecision 15, Required 16; a test for OK alone won't match EmptyOK or
        /// either OK_ value.
        /// </summary>
        OK_EmptyText,
        NG,
        Error,
        ForceDecision,
        Required,
    }

    public enum EnumValidateType
    {
        None = 0,
        Digit = 1,
        MaskedDigit = 2,
        Half = 3,
        Wide = 4,
        Hex = 5,
        Alpha = 6,
        AlphaOrWhiteSpace = 7,
        NumericAlpha = 8,
        NumericAlphaOrWhiteSpace = 9,
        SequenceChar = 10,
        CODE39 = 11,
        CODEBER_NW7 = 12,
        FilePath = 13,
        ExistedFilePath = 14,
        ExistedFilePathConvert = 15,
        FolderPath = 16,
        ExistedFolderPath = 17,
        HexRFID = 18,
        BinaryRFID = 19,
        FileName = 20,
    }

    public enum FileSyncLatestThreshold
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
    }

    public enum FileSyncStatus
    {
        /// <summary>
        /// Pending is zero, so a newly created status defaults to Pending.
        /// </summary>
        Pending = 0,
        Syncing = 1,
        Complete = 2,
        CompleteOffline = 3,
        Locked = 4,
    }

    public enum OpenEditModeError
    {
        OK = 0,
        FileNotFound = 1,
        FileOpenFailed = 2,
        FileLoadFailed = 3,
        UnknownError = 4,
    }

    public interface IMLFunction
    {
        /// <summary>
        /// Implementations must assign sOutData on every return path, including when returning
        /// false, because it is an out parameter.
        /// </summary>
        bool Run(List<string> oArguments, out string sOutData);
    }
}
