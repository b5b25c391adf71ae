// Stand-in for the native half of Telrivia.MultiLabelist (the MLV4 file reader compiled from C++ with MFC and ATL
// into the same mixed-mode assembly; not in the repository): the native objects of an MLV4 layout file.
// A struct the wrappers read by name holds those fields; a struct they read at fixed byte offsets (32-bit build)
// is only given the size those offsets need. No loader here fills them in (see Loaders.cs).
using System.Runtime.InteropServices;

/// <summary>The layout file as a whole.</summary>
public unsafe struct CLayoutMainData
{
    public CObject Base;
    public int DataType;
    public sbyte* CreatorName;
    public long CreateDate, UpdateDate;
    public sbyte* ExeVersion;
    public CBitmapEx LayoutImage;
    public int Compact, AutoSave, PathType, AutoSaveCycle;
    public CLayoutData* LayoutMain;
    public CItemData* VariableMain;
    public CTableData* TableMain;
    public CCheckData* CheckMain;
    public CGraphicData* GraphicMain;
    public CGaijiData* GaijiMain;
    public CLayoutPrnProp* LayoutPrintMain;
    public sbyte* GlobalDataName;
}

/// <summary>The sheet design: sizes, head and tail sheets, data source and the object lists.</summary>
public unsafe struct CLayoutData
{
    /// <summary>The names of the related layouts.</summary>
    public struct CStringList
    {
        public CString* pl;
        public int len;
        public int size() => len;
    }

    public CObject Base;
    public int m_nPrinterNo, m_nSheetType, m_nSheetPurpose, m_bAreaExpanded;
    public CSize m_SheetSize;
    public double m_fLabelGapY, m_fLabelGapXR, m_fLabelGapXL, m_fCutPosition;
    public int m_nPrintDirection;
    public double m_fOffsetY, m_fOffsetX;
    public int m_bIsSmallLabel;
    public CSmallLabel* m_lpSmallLabel;
    public int m_bHeadSheetPrint;
    public CString m_sHeadSheetLayoutName;
    public int m_bTailSheetPrint;
    public CString m_sTailSheetLayoutName;
    public int m_bIsRelatedLayout, m_nRelatedLayoutCount;
    public CStringList m_sRelatedLayoutNames;
    public int m_bNotA1;
    public CString m_sSpecial;
    public int m_nViewRotation, m_bDirectionReverse, m_nZoomMode, m_nZoomPoint, m_bGridVisible;
    public double m_fGridIntervalX, m_fGridIntervalY;
    public int m_nInputGridInterval, m_nHatchingHeight, m_nPerforationLocation;
    public CString m_sDataSourceName, m_sComparisonOperator, m_sLogicalOperator, m_sOdbcTableName, m_sOdbcSqlText;
    public int m_bMemoryCardUse, m_nMemoryCardSlotNo, m_nMemoryNo;
    /// <summary>The first of five layers of layout objects, stored back to back.</summary>
    public CPtrList m_pLayoutObjects;
    public CPtrList m_pLayoutObjects2, m_pLayoutObjects3, m_pLayoutObjects4, m_pLayoutObjects5;
    public CPtrList m_pInputObject;
}

public unsafe struct CSmallLabel
{
    public CObject Base;
    public double m_dGapY, m_dGapX;
    public int m_uiHorizontalSheetCount;
    public CSize m_LabelSize;
}

public unsafe struct CLayoutPrnProp
{
    public struct StringFields
    {
        public CString m_strExternalFileDelimiter, m_strExternalFileQuotationCharacter, m_strExternalFileName, m_strPrinterDriverName;
    }

    public CObject Base;
    public int m_bSpeedSpecified, m_iSpeed, m_bDepthSpecified, m_iDepth, m_bHeadPressureSpecified, m_iHeadPressure;
    public int m_bThermalActivitySpecified, m_iThermalActivityPattern, m_iSortCutPosition, m_uiSortCutSheetCount;
    public int m_iHeadTailPrintMode, m_iPrintMode, m_iSearchMode, m_iPrintedStatusSaveMode, m_bPrintHistorySave, m_bCounterHistorySave;
    public int m_bEjectionCut, m_bEjectionCutForDistribution, m_iInputCheckMode, m_bAutoInputFocus, m_bFormOverlay, m_bMemoryCardUse;
    public int m_bMatrixPrinting, m_bAutoDistribution, m_bRfid, m_iExternalFileMode, m_iExternalFileType;
    public int m_uiExternalFileRecordLength, m_uiExternalFileHeaderItemCount, m_uiExternalFileRecordItemCount, m_uiExternalFileRecordCount;
    public StringFields Fields;
    public int m_bExternalFileTrimQuotationCharacter, m_bExternalFileLineWrapping;
    public int m_bTaxErrorHandling, m_bTableErrorHandling, m_bGraphicErrorHandling, m_bPriceExponentErrorHandling, m_bPriceCheckErrorHandling;
    public int m_bArithmeticErrorHandling, m_bCheckDigitErrorHandling, m_bYenCommaEditErrorHandling, m_bCharacterAdditionErrorHandling;
    public int m_bOdbcTableErrorHandling, m_bDateTimeErrorHandling, m_bOutOfAreaErrorHandling, m_bInvalidAreaErrorHandling;
    public int m_bKanjiErrorHandling, m_bEudcErrorHandling, m_bPrinterDriverSpecified, m_iPrinterDriverType;
    public uint m_uiInputFormBackColor;
    public int m_bGlobalDataShared;
}

/// <summary>The base of every layout object.</summary>
public unsafe struct CLayoutObject
{
    public struct StringFields
    {
        public CString m_strVariableNo, m_strVariableName, m_strConditionVariableNo, m_strConditionVariableName;
        public CString m_strCheckTableFileName, m_strCheckTableNo;
    }

    public CObject Base;
    public int m_uiSerialNo, m_iObjectType, m_iInputType, m_iVariableType;
    public StringFields Fields;
    public int m_iConditionItemType, m_iCheckTableType, m_iCheckTableCell, m_uiVariableLength;
    public double m_dPositionX, m_dPositionY;
    public int m_iPositionType, m_uiRelativePositionSerialNo;
    public double m_dRelativePositionDistance;
    public int m_iRotation, m_iPrintColor, m_iPrintable, m_bMouseUnlock, m_bAvailable;
}

public unsafe struct CLayoutString
{
    public CLayoutObject Base;
    public int DataType, FontKind, PitchType;
    public double Pitch;
    public int ScaleFactorY, ScaleFactorX, Rotation2, Compatibility, Bold, Smoothing, Proportional, Reverse;
    public int CarriageReturnAvailable, LineLength;
    public double LineWidth, LineFeedPitch;
    public int OutlineFontType;
    public double OutlineFontHeight, OutlineFontWidth;
    public int OutlineFontShape, WindowsFontUnitPoint;
    public CFontEx WindowsFont;
    public int AutoCheckDigit;
    public CCheckDigit* CheckDigitSettings;
    public int AutoStartStopBehavior;
    public CString Fixed, StringItem01, StringItem02;
    public static CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutString>.Value;
}

[StructLayout(LayoutKind.Sequential, Size = 216)]
public struct CLayoutBarcode
{
    public static unsafe CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutBarcode>.Value;
}

public unsafe struct CLayoutGraphic
{
    public CLayoutObject Base;
    public int DataType;
    public double Height, Width;
    public int SizeMode;
    public CBitmapEx BitmapData;
    public int LoadType, GraphicType;
    public CSize GraphicSize;
    public CString FileName, GraphicNo, GraphicName;
    public static CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutGraphic>.Value;
}

public unsafe struct CLayoutLine
{
    public CLayoutObject Base;
    public double Length, Width;
    public int LineDirection;
    public static CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutLine>.Value;
}

[StructLayout(LayoutKind.Sequential, Size = 168)]
public struct CLayoutBox
{
    public static unsafe CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutBox>.Value;
}

/// <summary>A figure.</summary>
public unsafe struct CLayoutZukei
{
    public CLayoutObject Base;
    public int CommandUse, FigureType;
    public double Height, Width, LineWidth;
    public int LineType, ArcType, LinePattern;
    public static CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutZukei>.Value;
}

public unsafe struct CLayoutReverse
{
    public CLayoutObject Base;
    public double Height, Width;
    public static CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutReverse>.Value;
}

public unsafe struct CLayoutRed
{
    public CLayoutObject Base;
    public double Height;
    public int RedAreaType;
    public static CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutRed>.Value;
}

[StructLayout(LayoutKind.Sequential, Size = 156)]
public struct CLayoutCommand
{
    public static unsafe CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CLayoutCommand>.Value;
}

public unsafe struct CLayoutDigitalMark
{
    public CLayoutObject Base;
    public int DataType, DigitalMarkKind;
    public double Height, Width, VerticalLineWidth, HorizontalLineWidth;
    public int LoadType, Brightness, DPI, Strength, WPI, Threshold, Mode, TableType, Key, UserID;
    public CString Fixed, BmpName;
}

/// <summary>The base of every input-screen object.</summary>
public unsafe struct CInputObject
{
    public CObject Base;
    public int csObjectType, csLocationType;
    public uint csPositionY, csPositionX;
}

/// <summary>Read at fixed offsets up to 660; the two area sizes, at no offset the wrappers name, follow.</summary>
[StructLayout(LayoutKind.Explicit, Size = 676)]
public struct CInputEdit
{
    [FieldOffset(660)] public CSize InputAreaSize;
    [FieldOffset(668)] public CSize TableViewAreaSize;
    public static unsafe CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CInputEdit>.Value;
}

[StructLayout(LayoutKind.Sequential, Size = 132)]
public struct CInputFont
{
    public static unsafe CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CInputFont>.Value;
}

/// <summary>Read at fixed offsets up to 40; the line size, at no offset the wrappers name, follows.</summary>
[StructLayout(LayoutKind.Explicit, Size = 48)]
public struct CInputLine
{
    [FieldOffset(40)] public CSize LineSize;
    public static unsafe CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CInputLine>.Value;
}

/// <summary>Read at fixed offsets up to 44; the graphic size, at no offset the wrappers name, follows.</summary>
[StructLayout(LayoutKind.Explicit, Size = 52)]
public struct CInputGraphic
{
    [FieldOffset(44)] public CSize GraphicSize;
    public static unsafe CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CInputGraphic>.Value;
}

public unsafe struct CInputCommand
{
    public CInputObject Base;
    public int m_No, m_CommandType;
    public CString m_Text;
    public CFontEx m_Font;
    public int m_InputGraphicType;
    public CString m_GraphicFile;
    public CBitmapEx m_BMP;
    public CSize m_CommandSize;
    public static CRuntimeClass* GetThisClass() => CRuntimeClass.Of<CInputCommand>.Value;
    public static sbyte* getClstrText(CString* s) => s->m_pszData;
    public static sbyte* getClstrGraphicFile(CString* s) => s->m_pszData;
}

/// <summary>A font with its LOGFONT; the wrappers step over it 104 bytes at a time.</summary>
[StructLayout(LayoutKind.Sequential, Size = 104)]
public unsafe struct CFontEx
{
    public struct LOGFONTEX
    {
        public int lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight;
        public byte lfItalic, lfUnderLine, lfStrikeOut, lfCharSet, lfDataCharSet;
        public byte lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
        public fixed sbyte lfFaceName[32];
    }

    public CObject Base;
    public HFONT__* csFont;
    public LOGFONTEX csLogFontEx;
}

/// <summary>The variables of the layout.</summary>
public unsafe struct CItemData
{
    public CObject Base;
    public CObList CObList;
    public int m_nRecordCounterCount, m_nSheetCounterCount, m_nItemCounterCount, m_nSaveCounterCount;
    public int m_nDistributionCounterCount, m_nGlobalGraphicCount, m_nGlobalEudcCount;
}

/// <summary>One variable.</summary>
public unsafe struct CItemObject
{
    public struct ReplaceSlots
    {
        public CReplace* p0, p1, p2, p3, p4, p5, p6, p7, p8, p9;
        public CReplace* this[int i] { get { fixed (CReplace** p = &p0) return p[i]; } }
    }

    public struct EditCDSlots
    {
        public CEditCDObject* p0, p1, p2, p3, p4;
        public CEditCDObject* this[int i] { get { fixed (CEditCDObject** p = &p0) return p[i]; } }
    }

    public struct TextSlots
    {
        public sbyte* p0, p1, p2, p3, p4, p5, p6, p7, p8, p9;
        public sbyte* this[int i] { get { fixed (sbyte** p = &p0) return p[i]; } }
    }

    public CObject Base;
    public sbyte* No, Name;
    public uint Length;
    public int VariableType, PadLeftWithZero, TrimCrLf, TrimSpecifiedCharacter;
    public sbyte* TrimmedCharacter;
    public int TaxCalculationType, TaxRateType, TaxRoundingType, TaxRoundingPointType, AlignmentType;
    public int YenEdit, YenCharacterType, CommaEdit, CommaCharacterType, CharacterAdditionType;
    public sbyte* AdditionalCharacter;
    public int TableConversion, TableType;
    public sbyte* TableFileName, TableNo;
    public int TableCell;
    public sbyte* TableSourceVariableNo;
    public int ReplaceAvailable;
    public ReplaceSlots ReplaceSettings;
    public sbyte* SpecialEditDllName, SpecialEditFunctionName, SpecialEditParameter;
    public int InputType, InputDateTimePart, InputDateTimeErapseType;
    public sbyte* InputDateTimeErapseValue, InputDateTimeErapseVariableNo;
    public int InputGraphicType, InputGraphicTableType, InputEudcTableType, InputDataFormat, FixedDataFormat;
    public sbyte* FixedString;
    public int EudcTableType;
    public TextSlots EudcData;
    public sbyte* CopyVariableNo;
    public int CopyType;
    public uint CopyStart, CopyEnd, CopyLength;
    public int CalculationType;
    public CCheckDigit* CheckDigitEditSettings;
    public EditCDSlots EditCDObjects;
    public sbyte* CheckDigitEditText;
    public int PriceCheckAfterTaxCalculation;
    public sbyte* PriceCheckErrorCharacter;
    public int ExponentAfterTaxCalculation;
    public CPriceMarume* PriceExponentSettings;
    public int ArithmeticData1Type;
    public sbyte* ArithmeticData1;
    public int ArithmeticData2Type;
    public sbyte* ArithmeticData2;
    public CCalculate* ArithmeticSettings;
    public sbyte* SpecialCalculation;
    public int DivideType;
    public sbyte* DivideTrimmedCharacter;
    public int DivideAlignmentType, DivideAlignmentTrimSpace;
    public uint DivideCrossCheckPosition;
    public sbyte DivideCrossCheckCharacter;
    public sbyte* DivideCrossCheckVariableNo;
    public UnsafeNative.CDateTime* DateTime;
    public int DateTimeErapseType;
    public sbyte* DateTimeErapseValue;
    public int DateTimeErapsePart;
    public sbyte* DateTimeErapseVariableNo;
    public int CounterType;
    public sbyte* CounterStart, CounterEnd, CounterAdditionalValue;
    public int CounterMode;
    public sbyte* CounterInterlockedVariableNo;
    public int CounterDivide, CounterSaveType;
    public sbyte* CounterSaveValue;
    public uint CounterCommandCopyCount;
    public int CounterNotationSystemType;
    public uint CounterNotationSystemBase;
    public int CounterLoopBack;
    public sbyte* CounterAnyString;
    public CMargeItemArray* MergeItems;
    public CJudgeCounterArray* JudgeCounterItems;
}

public unsafe struct CReplace
{
    public CObject Base;
    public int ReplaceType;
    public CString SearchString, ReplaceWith;
}

public unsafe struct CMargeItem
{
    public CObject Base;
    public int MergeType;
    public CString VagNo, FixedString;
}

public unsafe struct CMargeItemArray { public CObArray Base; }

public unsafe struct CPriceMarume
{
    public CObject Base;
    public int m_lLength, m_bReverse, m_Jogen;
    public CString m_strErrorReplaceText;
    public int m_RoundingPriorityType;
    public static sbyte* getClstrErrorReplaceText(CString* s) => s->m_pszData;
}

public unsafe struct CEditCDObject
{
    public CObject Base;
    public CString csEditObject;
    public uint csStart, csEnd;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
public struct CJudgeCounter { }

/// <summary>The counters a variable is judged by: fields the wrappers read at offsets 4 to 31, then the counters.</summary>
public unsafe struct CJudgeCounterArray
{
    public CObject Base;
    public fixed byte _read[28];
    public CObArray Counters;
}

/// <summary>The tables of the layout.</summary>
public unsafe struct CTableData
{
    public CObject Base;
    public CObList CObList;
}

public unsafe struct CTableObject
{
    public CObject Base;
    public CString m_strTableNo, m_strTableName;
    public int m_nKeyType, m_bDisableMask, m_bCompatibility, m_bODBCAvailable;
    public CString m_strDSN, m_strUID, m_strPW, m_strOdbcTableName, m_strOdbcSQLText;
    public int m_bKeyRangeAvailable, m_bDataBAvailable, m_bDataCAvailable, m_bDataDAvailable, m_bDataEAvailable;
    public CObList CObList;
    public CObList m_OdbcFields;
}

public unsafe struct CTableRecObject
{
    public CObject Base;
    public CString m_strKey, m_strKeyRange, m_strDataA, m_strDataB, m_strDataC, m_strDataD, m_strDataE;
}

public unsafe struct CFieldObject
{
    public CObject Base;
    public CString csName;
    public uint csPrecision;
    public int csSqlType;
}

/// <summary>The graphics of the layout.</summary>
public unsafe struct CGraphicData
{
    public CObject Base;
    public CObList m_GraphicDataPtrList;
}

public unsafe struct CGraphicObject
{
    public CObject Base;
    public CString m_strNo, m_strName;
    public double m_Height, m_Width;
    public CBitmapEx m_Bmp;
    public int m_bMemoryCardUse, m_lMemoryCardSlotNo, m_lMemoryNo;
    public static sbyte* getClstrNo(CString* s) => s->m_pszData;
    public static sbyte* getClstrName(CString* s) => s->m_pszData;
}

/// <summary>The user-defined characters (gaiji) of the layout.</summary>
public unsafe struct CGaijiData
{
    public CObject Base;
    public CObList csGaijiObjectPointers;
}

public unsafe struct CGaijiObject
{
    public CObject Base;
    public CString csNo, csName;
}

public unsafe struct CDimensionQR1
{
    public CObject Base;
    public int csErrorCorrectionLevel;
    public uint csCellSize;
}

public unsafe struct CDimensionQR2
{
    public CObject Base;
    public int csErrorCorrectionLevel, csConnectionMode;
    public uint csCellSize, csDivideCount, csDivideNo;
    public CString csKey, csSeparator;
}

public unsafe struct CDimensionMicroQR
{
    public CObject Base;
    public int csErrorCorrectionLevel;
    public uint csCellSize;
}

public unsafe struct CDimensionPDF
{
    public CObject Base;
    public uint csWidth, csPitch, csSecurity, csRowDataCodeWord, csSymbolRowCount;
    public int csCut;
}

public unsafe struct CDimensionVERY
{
    public CObject Base;
    public uint csMatrix;
    public int csErrorCorrectionLevel;
    public uint csCellSize;
}

public static unsafe partial class UnsafeNative
{
    /// <summary>A bitmap: its handle sits at offset 4 and is built on demand by Module1.CalculateBitmap.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct CBitmapEx { }

    [StructLayout(LayoutKind.Sequential, Size = 20)]
    public struct CCalculate { }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    public struct CCheckDigit { }

    [StructLayout(LayoutKind.Sequential, Size = 20)]
    public struct CDateTime { }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct CDimensionDATA { }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    public struct CDimensionMAXI { }

    /// <summary>The check tables of the layout: a list at offset 4.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct CCheckData { }

    /// <summary>One check table: fields at offsets 4 to 51, then its list of records.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public struct CCheckObject { }

    [StructLayout(LayoutKind.Sequential, Size = 44)]
    public struct CCheckRecObject { }
}
