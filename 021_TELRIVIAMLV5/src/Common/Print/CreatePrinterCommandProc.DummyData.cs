/*
 * Builds placeholder print data for each kind of layout item and runs the per-record data-editing
 * pipeline. The per-item builders return data in an out array. For variable-bound items they
 * synthesize a value sized from the variable's length, because no real input exists. Failures are
 * recorded through ShowError into m_oPrintErrorCorection and reported by returning false.
 * EditItemDataFile streams every record of m_oCurrentMappedFile through EditItemData into a fresh
 * memory-mapped file, which then becomes the current one. The remaining helpers translate a
 * variable and its reference kind into a position in the flat record array. The builders share
 * m_oStringBuilder and reset it before each use.
 */
namespace TELRIVIA.MLV5.Common.Print
{
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

public partial class CreatePrinterCommandProc
{
/// <summary>
/// Returns false only after recording an error. The finally block copies sValue into oData[0] on
/// every exit, so an early return still yields an empty string rather than a null element.
/// </summary>
private bool GetTwoDimensionCodeDummyData(int nLayoutType, TwoDimensionCode oTwoDimensionCode, out string[] oData)
{
oData = new string[1];
string sValue;
sValue = string.Empty;

try
{
Symbol oSymbol;
// The first printer symbol whose type matches the item's code type is used. A printer without that
// symbol cannot render the item, so the method stops with an error.
oSymbol = m_oPrinter.PrinterInfo.Symbols.Where(oItem => oItem.SymbolBasic.Type == oTwoDimensionCode.TwoDimensionCodeType).FirstOrDefault();
if (oSymbol == null)
{
ShowError("Err07040101", new string[] { oTwoDimensionCode.Name });
return false;
}

if (oTwoDimensionCode.DataType == EnumCodeDataType.Paste)
{
sValue = oTwoDimensionCode.PasteData;
}
else
{
int nIndex;
VariableItem oVariableItem;
// The error code depends on whether the unresolved variable was global or local.
if (!GetVariableItem(nLayoutType, oTwoDimensionCode.VariableReference, oTwoDimensionCode.VariableNumber, out nIndex, out oVariableItem))
{
ShowError(((oTwoDimensionCode.VariableReference == EnumVariableReference.Global) ? "Cmp00000321" : "Cmp00000320"));
return false;
}

int nVariableLength;
nVariableLength = oVariableItem.Length;

if (oVariableItem.IsBinaryData)
{
// The builder is shared across methods, so it is cleared before use. A binary variable of Length 3
// gives "\x04" + "303030" + "\x05", which is 8 characters.
m_oStringBuilder.Length = 0;
m_oStringBuilder.Append("\x04");
for (int i = 0; i < oVariableItem.Length; i++)
{
m_oStringBuilder.Append("30");
}
m_oStringBuilder.Append("\x05");
sValue = m_oStringBuilder.ToString();
}
else
{
// A text variable of Length 5 yields "00000".
sValue = new string('0', nVariableLength);
}

// Only AI-type symbol variables are converted. At most one of the four flags ends up true. Code
// types outside these groups leave all four false.
if (oVariableItem.Type == EnumVariableType.Symbol && oVariableItem.SymbolSettings.SymbolType == EnumVariableSymbolSettingsSymbolType.AI)
{
bool bGs1DataBar_Expanded, bGs1DataBar_Other, bGs1DataMatrix, bGs1QrCode;
bGs1DataBar_Expanded = false;
bGs1DataBar_Other = false;
bGs1DataMatrix = false;
bGs1QrCode = false;

if ((oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Expanded) ||
(oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked) ||
(oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite) ||
(oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite))
{ // GS1 DataBar Expanded系
bGs1DataBar_Expanded = true;
}
else if ((oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Omnidirectional) ||
(oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Truncated) ||
(oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional) ||
(oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Stacked) ||
(oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Limited))
{ // GS1 DataBar Expanded系以外
bGs1DataBar_Other = true;
}
else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_DataMatrix)
{ // Gs1DataMatrix
bGs1DataMatrix = true;
}
else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_QrCode)
{ // Gs1QrCode
bGs1QrCode = true;
}

// MLV6.3 FileFormat Ver.9 以降判定
bool bMLVer9;
bMLVer9 = false;
// With no layout file loaded, the format-version check is treated as failing. Conversion failures
// then only produce a warning.
if (m_oLayoutFile != null)
{
bMLVer9 = m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);
}

// AIデータの場合はAI編集形式に変換する
string sBarcodeString, sPrintString;
// On success, sValue is replaced by the converted barcode string. On failure it is an error only
// when the layout format is at least version 9 and the IsAIDataConvert setting is on. Otherwise a
// warning is recorded and the value becomes empty.
if (!oVariableItem.GetAIEdit().MakeBarcodeString(m_oMLEncoding, sValue, bGs1DataBar_Expanded, bGs1DataBar_Other, bGs1DataMatrix, bGs1QrCode, false, out sBarcodeString, out sPrintString))
{
if (bMLVer9 && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
{
ShowError("Err07010102", new string[] { oVariableItem.Name });
return false;
}
else
{
sBarcodeString = string.Empty;
ShowError("Wrn07010102", new string[] { oVariableItem.Name });
}
}
sValue = sBarcodeString;
}
}

// Trailing spaces are trimmed only when the printer symbol allows variable length and the item
// requests trimming.
if ((oSymbol.VariableLength) && (oTwoDimensionCode.IsRemoveTrailingSpaces))
{
sValue = sValue.TrimEnd();
}

return true;
}
finally
{
oData[0] = sValue;
}
}

/// <summary>
/// Produces one string from two variables (or two paste values). They are joined with "|" when the
/// second part is not empty. Like the 2D builder, oData[0] is always filled in the finally block.
/// </summary>
private bool GetCompositeSymbolDummyData(int nLayoutType, CompositeSymbol oCompositeSymbol, out string[] oData)
{
oData = new string[1];
string sValue;
sValue = string.Empty;

try
{
string sData1, sData2;

sData1 = string.Empty;
sData2 = string.Empty;

Symbol oSymbol;
oSymbol = m_oPrinter.PrinterInfo.Symbols.Where(oItem => oItem.SymbolBasic.Type == oCompositeSymbol.CompositeType).FirstOrDefault();
if (oSymbol == null)
{
ShowError("Err07050101", new string[] { oCompositeSymbol.Name });
return false;
}

if (oCompositeSymbol.DataType == EnumCodeDataType.Paste)
{
sData1 = oCompositeSymbol.PasteData1;
sData2 = oCompositeSymbol.PasteData2;
}
else
{
int nIndex;
VariableItem oVariableItem;
// The first variable supplies sData1. Its lookup, placeholder and AI conversion mirror the
// two-dimension code path, but with composite-specific symbology groups.
if (!GetVariableItem(nLayoutType, oCompositeSymbol.VariableReference1, oCompositeSymbol.VariableNumber1, out nIndex, out oVariableItem))
{
ShowError(((oCompositeSymbol.VariableReference1 == EnumVariableReference.Global) ? "Cmp00000321" : "Cmp00000320"));
return false;
}

// MLV6.3 FileFormat Ver.9 以降判定
bool bMLVer9;
// Computed once here and reused by the conversion of the second variable below.
bMLVer9 = false;
if (m_oLayoutFile != null)
{
bMLVer9 = m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);
}

int nVariableLength;
nVariableLength = oVariableItem.Length;
if (oVariableItem.IsBinaryData)
{
m_oStringBuilder.Length = 0;
m_oStringBuilder.Append("\x04");
for (int i = 0; i < oVariableItem.Length; i++)
{
m_oStringBuilder.Append("30");
}
m_oStringBuilder.Append("\x05");
sData1 = m_oStringBuilder.ToString();
}
else
{
sData1 = new string('0', nVariableLength);
}
bool bIsCheckGs1CompositeSymbol;
bIsCheckGs1CompositeSymbol = false;

if (oVariableItem.Type == EnumVariableType.Symbol && oVariableItem.SymbolSettings.SymbolType == EnumVariableSymbolSettingsSymbolType.AI)
{
bool bGs1DataBar_Expanded, bGs1DataBar_CompositeOther;
bGs1DataBar_Expanded = false;
bGs1DataBar_CompositeOther = false;

if ((oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite))
{ // GS1 DataBar Expanded系
bGs1DataBar_Expanded = true;
}
else if ((oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite))
{ // GS1 DataBar Expanded系以外
bGs1DataBar_CompositeOther = true;
}
AIEdit oAIEdit;
oAIEdit = oVariableItem.GetAIEdit();
// For non-Expanded composite DataBar types, data that contains only AI 01 is required. Otherwise
// data1 is cleared and processing goes on with it empty.
if (bGs1DataBar_CompositeOther && oAIEdit != null && (!oAIEdit.IsOnlyAIContained(sData1, "01")))
{
bIsCheckGs1CompositeSymbol = true;
sData1 = string.Empty;
}

// AIデータの場合はAI編集形式に変換する
string sBarcodeString, sPrintString;
// An AI variable without an AIEdit contributes an empty string instead of failing.
if (oAIEdit == null)
{
sBarcodeString = string.Empty;
}
else if (!oAIEdit.MakeBarcodeString(m_oMLEncoding, sData1, bGs1DataBar_Expanded, bGs1DataBar_CompositeOther, false, false, false, out sBarcodeString, out sPrintString))
{
if (bMLVer9 && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
{
ShowError("Err07010102", new string[] { oVariableItem.Name });
return false;
}
else
{
sBarcodeString = string.Empty;
ShowError("Wrn07010102", new string[] { oVariableItem.Name });
}
}
sData1 = sBarcodeString;
}

// nIndex and oVariableItem are reused for the second variable. The first variable's conversion is
// already stored in sData1.
if (!GetVariableItem(nLayoutType, oCompositeSymbol.VariableReference2, oCompositeSymbol.VariableNumber2, out nIndex, out oVariableItem))
{
ShowError(((oCompositeSymbol.VariableReference2 == EnumVariableReference.Global) ? "Cmp00000321" : "Cmp00000320"));
return false;
}
nVariableLength = oVariableItem.Length;
if (oVariableItem.IsBinaryData)
{
m_oStringBuilder.Length = 0;
m_oStringBuilder.Append("\x04");
for (int i = 0; i < oVariableItem.Length; i++)
{
m_oStringBuilder.Append("30");
}
m_oStringBuilder.Append("\x05");
sData2 = m_oStringBuilder.ToString();
}
else
{
sData2 = new string('0', nVariableLength);
}


if (oVariableItem.Type == EnumVariableType.Symbol && oVariableItem.Type == EnumVariableType.Symbol && oVariableItem.SymbolSettings.SymbolType == EnumVariableSymbolSettingsSymbolType.AI)
{
bool bGs1DataBar_Expanded, bGs1DataBar_CompositeOther;
bGs1DataBar_Expanded = false;
bGs1DataBar_CompositeOther = false;
if ((oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite))
{ // GS1 DataBar Expanded系
bGs1DataBar_Expanded = true;
}
else if ((oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite) ||
(oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite))
{ // GS1 DataBar Expanded系以外
bGs1DataBar_CompositeOther = true;
}


// AIデータの場合はAI編集形式に変換する
string sBarcodeString, sPrintString;
AIEdit oAIEdit;
// The composite-other flag is computed for this second variable too. The AI-01-only check above is
// applied only to the first part.
oAIEdit = oVariableItem.GetAIEdit();
if (oAIEdit == null)
{
sBarcodeString = string.Empty;
}
else if (!oAIEdit.MakeBarcodeString(m_oMLEncoding, sData2, bGs1DataBar_Expanded, bGs1DataBar_CompositeOther, false, false, false, out sBarcodeString, out sPrintString))
{
if (bMLVer9 && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
{
ShowError("Err07010102", new string[] { oVariableItem.Name });
return false;
}
else
{
sBarcodeString = string.Empty;
ShowError("Wrn07010102", new string[] { oVariableItem.Name });
}
}
sData2 = sBarcodeString;
}
}

if ((oSymbol.VariableLength) && (oCompositeSymbol.IsRemoveTrailingSpaces))
{
sData1 = sData1.TrimEnd();
sData2 = sData2.TrimEnd();
}

bool bSeparator;
// Example: "ABC" and "" give "ABC". "ABC" and "XY" give "ABC|XY". An empty first part with "XY"
// gives "|XY".
bSeparator = !string.IsNullOrEmpty(sData2);

m_oStringBuilder.Length = 0;
m_oStringBuilder.Append(sData1);
if (bSeparator)
{
m_oStringBuilder.Append("|");
m_oStringBuilder.Append(sData2);
}
sValue = m_oStringBuilder.ToString();

return true;
}
finally
{
oData[0] = sValue;
}
}

/// <summary>
/// The string output is always empty. The real result is the side effect of storing pixel data on
/// oGraphic through SetPrintGraphicData, after InitPrintGraphicData resets it.
/// </summary>
private bool GetGraphicDummyData(int nLayoutType, Graphic oGraphic, out string[] oData)
{
oData = new string[1];
string sValue;
sValue = string.Empty;

try
{
oGraphic.InitPrintGraphicData();

// Preset calls are handled here with file graphics, so they use the stored pasted pixels and never
// reach the Call branch below.
if (oGraphic.GraphicType == EnumGraphicType.File || (oGraphic.GraphicType == EnumGraphicType.Call && oGraphic.CallType == EnumCallType.Preset))
{
int nPastePixelWidth, nPastePixelHeight;
byte[] oPasteGraphicData;

if (oGraphic.EntryMethod == EnumEntryMethod.Path && oGraphic.GraphicType != EnumGraphicType.Call)
{
string sFilePath;
sFilePath = oGraphic.FileName;
// Relative file names are resolved against the base path that belongs to this layout type.
if (!Path.IsPathRooted(sFilePath))
{
sFilePath = LibString.GetRootedPathFromBasePath(GetBasePathFromLayoutType(nLayoutType), sFilePath);
}

BitmapSource oBitmapSource = null;
try
{
// A missing file is fatal only when IsGraphicConvert is set. Otherwise the method succeeds without
// setting any print graphic data.
if (!File.Exists(sFilePath))
{
if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
{
ShowError("Err07060101", new string[] { oGraphic.Name });
return false;
}
return true;
}
oBitmapSource = LibImage.GetBitmapSource(sFilePath);

}
catch (Exception ex)
{
// Load exceptions are not rethrown. oBitmapSource stays null and is handled by the check below.
PutExceptionLog(ex);
}
if (oBitmapSource == null)
{
if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
{
ShowError("Err07060102", new string[] { oGraphic.Name });
return false;
}
return true;
}

nPastePixelWidth = oBitmapSource.PixelWidth;
nPastePixelHeight = oBitmapSource.PixelHeight;

// None keeps 32bpp pixels. Simple thresholds to 1bpp using the item's adjust value, and HalfTone
// dithers to 1bpp. Any other value throws.
switch (oGraphic.ActualConvertMethod)
{
case EnumConvertMethod.None:
oPasteGraphicData = LibImage.Get32bppPixelsFromBitmapSource(oBitmapSource, true);
break;
case EnumConvertMethod.Simple:
oPasteGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapSource, oGraphic.SimpleGraphicAdjust);
break;
case EnumConvertMethod.HalfTone:
oPasteGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapSource);
break;
default:
throw new InvalidOperationException();
}
}
else
{
// Graphics not entered by path use the pixel data and size already held on the item.
nPastePixelWidth = oGraphic.PastePixelWidth;
nPastePixelHeight = oGraphic.PastePixelHeight;
oPasteGraphicData = oGraphic.GraphicData;
}

oGraphic.SetPrintGraphicData(nPastePixelWidth, nPastePixelHeight, oPasteGraphicData);
}
else if (oGraphic.GraphicType == EnumGraphicType.Input)
{
// 未入力画像
string sImageResourcePath;
// Input graphics have no content at this stage, so an embedded no-image picture is printed in
// their place.
sImageResourcePath = @"MLComponent.Common.Images.Input.NoImage.png";

BitmapImage oNoImageBitmap = new BitmapImage();
oNoImageBitmap.BeginInit();
oNoImageBitmap.StreamSource = Assembly.GetExecutingAssembly().GetManifestResourceStream(sImageResourcePath);
oNoImageBitmap.EndInit();

if (oNoImageBitmap != null)
{
int nPastePixelWidth, nPastePixelHeight;
byte[] oPasteGraphicData;
switch (oGraphic.ActualConvertMethod)
{
case EnumConvertMethod.None:
// Unlike the file path, None here still produces 1bpp data, using the fixed argument 128 in place
// of SimpleGraphicAdjust.
oPasteGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oNoImageBitmap, 128);
break;
case EnumConvertMethod.Simple:
oPasteGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oNoImageBitmap, oGraphic.SimpleGraphicAdjust);
break;
case EnumConvertMethod.HalfTone:
oPasteGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oNoImageBitmap);
break;
default:
throw new InvalidOperationException();
}

nPastePixelWidth = oNoImageBitmap.PixelWidth;
nPastePixelHeight = oNoImageBitmap.PixelHeight;
oGraphic.SetPrintGraphicData(nPastePixelWidth, nPastePixelHeight, oPasteGraphicData);
}
}
else if (oGraphic.GraphicType == EnumGraphicType.Call)
{
// Local calls look the name up in the layout file and global calls in the global file. Without a
// global file the lookup stays null and is treated as not found.
TELRIVIA.MLV5.Common.Graphic.Data.Graphic oTmpGraphic = null;
switch (oGraphic.CallType)
{
case EnumCallType.Local:
oTmpGraphic = m_oLayoutFile.Graphics.GetGraphic(oGraphic.CallName);
break;
case EnumCallType.Global:
if (m_oGlobalFile != null)
{
oTmpGraphic = m_oGlobalFile.Graphics.GetGraphic(oGraphic.CallName);
}
break;
case EnumCallType.Preset:
break;
}

if (oTmpGraphic == null)
{
if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
{
ShowError("Err07060103", new string[] { oGraphic.Name });
return false;
}
return true;
}

oGraphic.SetPrintGraphicData(oTmpGraphic.PixelWidth, oTmpGraphic.PixelHeight, oTmpGraphic.GraphicData);

}

return true;
}
finally
{
oData[0] = sValue;
}
}

/// <summary>
/// Only index 1 is set to empty. Index 0 is left null.
/// </summary>
private bool GetLineDummyData(int nLayoutType, Line oLine, out string[] oData)
{
oData = new string[2];
oData[1] = string.Empty;
return true;
}

/// <summary>
/// Indexes 1 and 2 are set to empty strings. Index 0 is left null. The triangle, circle and table
/// builders below follow the same shape.
/// </summary>
private bool GetRectangleDummyData(int nLayoutType, Rectangle oRectangle, out string[] oData)
{
oData = new string[3];
oData[1] = string.Empty; // 枠線
oData[2] = string.Empty; // 背景

return true;
}

private bool GetTriangleDummyData(int nLayoutType, Triangle oTriangle, out string[] oData)
{
oData = new string[3];
oData[1] = string.Empty; // 枠線
oData[2] = string.Empty; // 背景

return true;
}

private bool GetCircleDummyData(int nLayoutType, Circle oCircle, out string[] oData)
{
oData = new string[3];
oData[1] = string.Empty; // 枠線
oData[2] = string.Empty; // 背景

return true;
}

/// <summary>
/// Returns a single null element. The reverse and red-area builders do the same.
/// </summary>
private bool GetAutoShapeDummyData(int nLayoutType, AutoShape oAutoShape, out string[] oData)
{
oData = new string[1];
return true;
}

private bool GetTableDummyData(int nLayoutType, Table oTable, out string[] oData)
{
oData = new string[3];
oData[1] = string.Empty; // 枠線
oData[2] = string.Empty; // 背景

return true;
}

private bool GetReverseDummyData(int nLayoutType, Reverse oReverse, out string[] oData)
{
oData = new string[1];
return true;
}

private bool GetRedAreaDummyData(int nLayoutType, RedArea oRedArea, out string[] oData)
{
oData = new string[1];
return true;
}

/// <summary>
/// Paste data is used as is. Variable data is the prefix, then a length-sized placeholder, then the
/// suffix. File data comes as Base64. If none of these applies, the data is empty.
/// </summary>
private bool GetCommandDummyData(int nLayoutType, Command oCommand, out string[] oData)
{
oData = new string[1];
string sData;
sData = string.Empty;

try
{
if (oCommand.IsDataPaste)
{
sData = oCommand.PasteCommand;
}
else if (oCommand.IsDataVariable)
{
int nIndex;
VariableItem oVariableItem;
if (!GetVariableItem(nLayoutType, oCommand.VariableReference, oCommand.VariableNumber, out nIndex, out oVariableItem))
{
ShowError(((oCommand.VariableReference == EnumVariableReference.Global) ? "Cmp00000321" : "Cmp00000320"));
return false;
}

int nVariableLength;
nVariableLength = oVariableItem.Length;

m_oStringBuilder.Length = 0;
m_oStringBuilder.Append(oCommand.VariablePrefix);
if (oVariableItem.IsBinaryData)
{
m_oStringBuilder.Append("\x04");
for (int i = 0; i < oVariableItem.Length; i++)
{
m_oStringBuilder.Append("30");
}
m_oStringBuilder.Append("\x05");
}
else
{
m_oStringBuilder.Append(new string('0', nVariableLength));
}
m_oStringBuilder.Append(oCommand.VariableSuffix);
sData = m_oStringBuilder.ToString();
}
else if (oCommand.IsDataFile)
{
sData = oCommand.GetFileDataBase64String();
}

// "\x01" temporarily stands in for "^^" so that doubled carets survive. A single '^' becomes ESC
// (0x1B). Example: "A^^B^C" becomes "A^B" + ESC + "C". Any "\x01" already present also ends up as
// '^'.
if (oCommand.IsEscapeDataFormat)
{ // エスケープ処理
sData = sData.Replace("^^", "\x01");
sData = sData.Replace('^', '\x1B');
sData = sData.Replace('\x01', '^');
}

return true;
}
finally
{
oData[0] = sData;
}
}

private bool GetRfidDummyData(int nLayoutType, Rfid oRfid, out string[] oData)
{
oData = new string[1];
// RFID items get this marker string instead of printable data.
oData[0] = "@NOT_PRINT_ITEM@";
return true;
}


/// <summary>
/// The code is recorded only when an error collection exists. Otherwise the call does nothing.
/// </summary>
private void ShowError(string sCode)
{
if (m_oPrintErrorCorection != null)
{
m_oPrintErrorCorection.Add(sCode);
}
}
/// <summary>
/// Only the code is added to the collection.
/// </summary>
private void ShowError(string sCode, object[] oArgs)
{
if (m_oPrintErrorCorection != null)
{
m_oPrintErrorCorection.Add(sCode);
}
}

public void PutExceptionLog(Exception oException)
{
}

private void InitIncidentArgs()
{
// This must run before AddIncidentArgs or GetIncidentArgs, which use the dictionary without a null
// check.
m_dicIncidentArgs = new Dictionary<string, string[]>();
}
private void AddIncidentArgs(string sErrorCode, string[] sIncidentArgs)
{
// A null or empty code, or null arguments, are ignored. A repeated code replaces the earlier
// arguments.
if (string.IsNullOrEmpty(sErrorCode) || sIncidentArgs == null)
{
return;
}

if (m_dicIncidentArgs.ContainsKey(sErrorCode))
{
m_dicIncidentArgs[sErrorCode] = sIncidentArgs;
}
else
{
m_dicIncidentArgs.Add(sErrorCode, sIncidentArgs);
}
}

public string[] GetIncidentArgs(string sErrorCode)
{
if (m_dicIncidentArgs.ContainsKey(sErrorCode))
{
return m_dicIncidentArgs[sErrorCode];
}
// An unknown code yields an empty array, never null.
return new string[0];
}

private void SetMLComponentResult(int nResult)
{
// MLComponent用データ設定
if (IsMLComponent)
{
MLComponentPrintInfo.Result = nResult;
}
}
/// <summary>
/// Each record is read from m_oCurrentMappedFile, edited, and written as a comma-separated line to
/// a new memory-mapped file with a random name. The finally block disposes the input map and
/// installs the new map as current on every exit. After an error or cancel it therefore holds only
/// the records written so far.
/// </summary>
private EnumResult EditItemDataFile(bool bMLDesign)
{
MemoryMappedFile oPassingFileMFM = null;
MemoryMappedViewStream oPassingFileStream = null;

try
{
// The new map starts at 1024 * 1000 = 1,024,000 bytes. WriteLine takes the map and stream by ref,
// so whatever map it leaves is the one adopted in finally.
oPassingFileMFM = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024 * 1000);
oPassingFileStream = oPassingFileMFM.CreateViewStream();

using (MemoryMappedViewStream oInputStream = m_oCurrentMappedFile.CreateViewStream())
{
while (!MemoryMappedStreamController.EndOfData(oInputStream))
{
string[] oVariableData;
oVariableData = MemoryMappedStreamController.ReadFields(oInputStream);

// The first record that fails editing aborts the whole file with Error.
if (!EditItemData(bMLDesign, ref oVariableData))
{
return EnumResult.Error;
}

string sText;
sText = LibString.MakeSeparatorText(oVariableData, ',', '"', true, true);
MemoryMappedStreamController.WriteLine(ref oPassingFileMFM, ref oPassingFileStream, sText);
// Cancellation is checked after each record has been written. At least one record is processed
// before a cancel takes effect.
if (m_oCancelToken != null)
{
if (m_oCancelToken.Value.IsCancellationRequested)
{
ShowError("Wrn99000001");
return EnumResult.Cancel;
}
}
}
}
}
finally
{
if (oPassingFileStream != null) oPassingFileStream.Dispose();
if (m_oCurrentMappedFile != null) m_oCurrentMappedFile.Dispose();

m_oCurrentMappedFile = oPassingFileMFM;
}

return EnumResult.OK;
}

/// <summary>
/// Runs the editing stages on one record in a fixed order, each modifying oVariableData in place.
/// The first stage that returns false stops the rest. The order matters: rounding and price check
/// digits run both before and after expression and control-character editing, copies run before and
/// after editing, joins and symbol merging follow all data edits, and RFID data is built last.
/// </summary>
private bool EditItemData(bool bMLDesign, ref string[] oVariableData)
{
//////////////////////////////////////  計算順一覧  //////////////////////////////////////

// 印字総数情報の設定
if (!SetTotalPrintNumber(ref oVariableData)) return false;

// 子データ情報の設定
if (!SetChildDataAll(ref oVariableData)) return false;

// 日時データ情報の設定
if (!SetDateTimeData(ref oVariableData)) return false;

// [編集データ加工行うデータ採用] 編集前
if (!SetCopyDataBeforeEdit(ref oVariableData)) return false;

if (!SetInputWeekData(ref oVariableData)) return false;

if (!SetInputDataTimeData(ref oVariableData)) return false;

// 表変換時の加工情報
if (!SetTableConvertData(EnumTableConvertMode.Other, ref oVariableData)) return false;

// 特殊機能考慮時の加工情報
if (!SetSpecialEditData(EnumSpecialEditMode.Other, ref oVariableData)) return false;

// 自動丸めの機能(計算式考慮前)
if (!SetPriceRoundData(false, ref oVariableData)) return false;

// 計算式考慮時の加工情報
if (!SetExpressionData(ref oVariableData)) return false;

// 表変換時の加工情報
if (!SetTableConvertData(EnumTableConvertMode.Expresion, ref oVariableData)) return false;

// 特殊機能考慮時の加工情報
if (!SetSpecialEditData(EnumSpecialEditMode.Expresion, ref oVariableData)) return false;

// 価格印字CD加工(計算式考慮前)
if (!SetPriceCDData(false, ref oVariableData)) return false;

// 制御文字加工情報
if (!SetEditStringData(ref oVariableData)) return false;

// データ加工完了

// 自動丸めの機能(制御文字加工考慮後)
if (!SetPriceRoundData(true, ref oVariableData)) return false;

// 価格印字CD加工(印字加工前)
if (!SetPriceCDData(true, ref oVariableData)) return false;

// 照合チェック
if (!SetCrossCheckData(ref oVariableData)) return false;

if (!SetCDData(ref oVariableData)) return false;

// [出力前にコピー先の内容に変更するデータ採用] 印字前
if (!SetCopyDataAfterEdit(ref oVariableData)) return false;

// 変数結合
if (!MargeJoinItemData(ref oVariableData)) return false;

// 変数集約
if (!PackJoinItemData(ref oVariableData)) return false;

// 変数ジャスティファイ
if (!JustifyJoinItemData(ref oVariableData)) return false;

// 複合シンボル 文字データ結合
if (!MargeSymbolData(ref oVariableData)) return false;

// 条件による印字有無
if (!SetConditionData(ref oVariableData)) return false;

//////////////////////////////////////  印字可能なRFID情報のみ向けて作成  //////////////////////////////////////
if (!SetRFIDData(bMLDesign, ref oVariableData)) return false;

return true;
}

/// <summary>
/// The index is the block start for the reference kind plus the variable's position in its list.
/// Example: a global variable at position 2 with LocalVariableCount 10 reads element 14 + 10 + 2 =
/// 26.
/// </summary>
private string GetDataFromVariableRecord(EnumPrintVariableReference eReference, TELRIVIA.MLV5.Common.Variable.Data.VariableItem oVariable, TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariableList, string[] oVariableData)
{
return oVariableData[GetVariableDataStartIndex(eReference) + oVariableList.IndexOf(oVariable)];
}

private void SetDataToVariableRecord(string sData, EnumVariableEditDataModify eModifyType, bool bAsBinary, EnumPrintVariableReference eReference, TELRIVIA.MLV5.Common.Variable.Data.VariableItem oVariable, TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariableList, ref string[] oVariableData)
{
string sTemp;
switch (eModifyType)
{
case EnumVariableEditDataModify.NotModify:
sTemp = sData;
break;
// Padding applies only to shorter non-null strings. Longer data is kept untruncated, and null
// stays null.
case EnumVariableEditDataModify.Padding:
sTemp = sData;
if (sTemp != null && sTemp.Length < oVariable.Length)
{
sTemp = m_oMLEdit.GetLengthString(sTemp, oVariable.Length);
}
break;
case EnumVariableEditDataModify.TrimAndPadding:
int nLength;
// Binary data handled as binary takes two characters per byte, so Length 4 gives 8. Otherwise
// AddLength extends the width, so Length 4 with AddLength 2 gives 6.
if (oVariable.IsBinaryData && bAsBinary)
{
nLength = oVariable.Length * 2;
}
else
{
if (oVariable.AddLength != 0)
{
nLength = oVariable.Length + oVariable.AddLength;
}
else
{
nLength = oVariable.Length;
}
}

// LeftB cuts by encoded length and GetLengthString then pads, so the stored value always has the
// target width.
sTemp = m_oMLEncoding.LeftB(sData, nLength);
sTemp = m_oMLEdit.GetLengthString(sTemp, nLength);
break;
default:
throw new InvalidOperationException();
}

// This uses the same index arithmetic as GetDataFromVariableRecord, so reads and writes address
// the same element.
oVariableData[GetVariableDataStartIndex(eReference) + oVariableList.IndexOf(oVariable)] = sTemp;
}

private TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable GetVariables(EnumPrintVariableReference eReference)
{
// Head and Tail require their files to be loaded. Otherwise accessing Variables throws.
switch (eReference)
{
case EnumPrintVariableReference.Layout:
return m_oLayoutFile.Variables;
case EnumPrintVariableReference.Global:
return m_oGlobalFile.Variables;
case EnumPrintVariableReference.Head:
return m_oHeadFile.Variables;
case EnumPrintVariableReference.Tail:
return m_oTailFile.Variables;
default:
throw new InvalidOperationException();
}
}

private int GetVariableDataStartIndex(EnumPrintVariableReference eReference)
{
// The record starts with 14 leading fields, followed by the variable blocks in the order Layout,
// Global, Head, Tail. Example: with 10 local, 5 global and 3 head variables, the tail block starts
// at 14 + 10 + 5 + 3 = 32.
switch (eReference)
{
case EnumPrintVariableReference.Layout:
return 14;
case EnumPrintVariableReference.Global:
return 14 + LocalVariableCount;
case EnumPrintVariableReference.Head:
return 14 + LocalVariableCount + GlobalVariableCount;
case EnumPrintVariableReference.Tail:
return 14 + LocalVariableCount + GlobalVariableCount + HeadVariableCount;
default:
throw new InvalidOperationException();
}
}

private TELRIVIA.MLV5.Common.Table.Data.ArrayOfTable GetLocalTables(EnumPrintVariableReference eReference)
{
// Only the layout file supplies tables. Every other reference kind yields null, so callers must
// handle null.
switch (eReference)
{
case EnumPrintVariableReference.Layout:
return m_oLayoutFile.Tables;
case EnumPrintVariableReference.Global:
return null;
case EnumPrintVariableReference.Head:
return null;
case EnumPrintVariableReference.Tail:
return null;
default:
throw new InvalidOperationException();
}
}
}
}
