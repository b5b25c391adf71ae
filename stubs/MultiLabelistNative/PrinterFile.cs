// Stand-in for the native half of Telrivia.MultiLabelist (the MLV4 file reader compiled from C++ with MFC and ATL
// into the same mixed-mode assembly; not in the repository): the native objects of the MLV4 printer definition
// files. CPrinterObject is read at fixed byte offsets (32-bit build), so it is only given the size they need;
// its font and barcode arrays sit at offsets 676 and 708.
using System.Runtime.InteropServices;

/// <summary>The printers of a printer-file folder.</summary>
public unsafe struct CPrinterObjectArray { public CObArray Base; }

[StructLayout(LayoutKind.Sequential, Size = 740)]
public struct CPrinterObject { }

[StructLayout(LayoutKind.Sequential, Size = 32)]
public unsafe struct CPrinterFontArray { public CObArray Base; }

[StructLayout(LayoutKind.Sequential, Size = 32)]
public unsafe struct CPrinterBarcodeArray { public CObArray Base; }

public unsafe struct CPrinterFont
{
    public CObject Base;
    public int No;
    public sbyte* Name;
    public int FontType;
    public sbyte* OutlineFontSizeRange;
    public int SmoothingAvailable;
    public sbyte* SmoothingRange;
    public int BoldAvailable;
    public sbyte* BoldRange;
    public int ProportionalAvailable, ReverseAvailable, TwoColorPrintAvailable, DescriptionAvailable;
    public sbyte* DescriptionCommand, PrintableCharacters;
    public tagLOGFONTA LogFontSetting;
    public int MLProFontNo;
    public CSize FontSize;
}

public unsafe struct CPrinterBarcode
{
    public CObject Base;
    public int No;
    public sbyte* Name;
    public int BarcodeType;
    public int BarRatio1To2Available, BarRatio1To3Available, BarRatio2To5Available, BarRatio3To7Available, BarRatioAnyAvailable;
    public int NarrowSpaceMaximum, WideSpaceMaximum, NarrowBarMaximum, WideBarMaximum, HeightMaximum, ScaleFactorMaximum;
    public sbyte* PrintableCharacters, PrintableCompositeComponentCharacters;
    public int MLProBarcodeNo, VariableLength;
}
