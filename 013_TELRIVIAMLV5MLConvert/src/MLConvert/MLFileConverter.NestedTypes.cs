/*
 * Declares the helper types nested in MLFileConverter. They include string constants used as
 * resource and log-message keys, small property bags that carry file, variable and input-item
 * data, and a private exception whose message is looked up from resources. There are also result
 * and category enums and a LOGFONT layout for Win32 font interop. Only the exception constructor
 * runs any logic, by calling MLFileConverter.GetString; the other types only hold values that the
 * converter's own methods fill and read. Enum members without explicit values are numbered from
 * zero in declaration order.
 */
#region using
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Shapes;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using Telrivia.MultiLabelist;
using Telrivia.MultiLabelist.LayoutFile;
#endregion

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
	public partial class MLFileConverter
	{
		#region Const
		private partial class Const
		{
			#region ResourceKeys
			/// <summary>
			/// Key strings are grouped as constants inside structs that have no instance fields, so
			/// the structs act only as named scopes and a key is written as
			/// Const.ResourceKeys.Group.Name. Each value is the lookup key itself, not the text
			/// that is shown.
			/// </summary>
			public struct ResourceKeys {
				#region InputObjectTypes
				/// <summary>
				/// Each value is the struct name, a dot and the member name; LayoutObjectDataTypes
				/// and LayoutObjectTypes follow the same pattern. Renaming a value breaks the
				/// lookup unless the text stored under that key is renamed too.
				/// </summary>
				public struct InputObjectTypes {
					public const string Edit = "InputObjectTypes.Edit";
					public const string Font = "InputObjectTypes.Font";
					public const string Graphic = "InputObjectTypes.Graphic";
					public const string Line = "InputObjectTypes.Line";
					public const string Command = "InputObjectTypes.Command";
				}
				#endregion	
				#region LayoutObjectDataTypes					
				/// <summary>
				/// Only four keys are declared here. The DataTypes enum used by LogoutItemInfo is a
				/// separate type, and nothing in these constants ties a key to a particular enum
				/// value.
				/// </summary>
				public struct LayoutObjectDataTypes {
					public const string VariableWithName = "LayoutObjectDataTypes.VariableWithName";
					public const string Fixed = "LayoutObjectDataTypes.Fixed";
					public const string FixedGraphic = "LayoutObjectDataTypes.FixedGraphic";
					public const string RegisteredGraphicWithName = "LayoutObjectDataTypes.RegisteredGraphicWithName";
				}
				#endregion	
				#region LayoutObjectTypes
				/// <summary>
				/// Eleven keys name the kinds of layout object. Some of them, such as Graphic and
				/// Line, repeat a member name used in InputObjectTypes but carry a different
				/// prefix, so they never collide.
				/// </summary>
				public struct LayoutObjectTypes {
					public const string String = "LayoutObjectTypes.String";
					public const string Barcode = "LayoutObjectTypes.Barcode";
					public const string Graphic = "LayoutObjectTypes.Graphic";
					public const string Line = "LayoutObjectTypes.Line";
					public const string Box = "LayoutObjectTypes.Box";
					public const string Reverse = "LayoutObjectTypes.Reverse";
					public const string Figure = "LayoutObjectTypes.Figure";
					public const string Command = "LayoutObjectTypes.Command";
					public const string Red = "LayoutObjectTypes.Red";
					public const string RFID = "LayoutObjectTypes.RFID";
					public const string DigitalMark = "LayoutObjectTypes.DigitalMark";
				}
				#endregion	
				#region Log
				/// <summary>
				/// Every key in this group starts with W_ and ends with .log. Many come in pairs
				/// that differ only in a Fixed or Variable suffix, so a caller choosing between the
				/// two must pick the matching name.
				/// </summary>
				public struct Log {
					public const string W_EudcDatas = "W_EudcDatas.log";
					public const string W_OdbcTableSettings = "W_OdbcTableSettings.log";
					public const string W_SpeedSpecifiedConvertFailed = "W_SpeedSpecifiedConvertFailed.log";
					public const string W_DepthSpecifiedConvertFailed = "W_DepthSpecifiedConvertFailed.log";
					public const string W_SpeedSpecifiedPrinterUnmatch = "W_SpeedSpecifiedPrinterUnmatch.log";
					public const string W_DepthSpecifiedPrinterUnmatch = "W_DepthSpecifiedPrinterUnmatch.log";
					public const string W_VariableCopyTypeLength = "W_VariableCopyTypeLength.log";
					public const string W_CalculationTypeSpecial = "W_CalculationTypeSpecial.log";
					public const string W_SpecialEditSettings = "W_SpecialEditSettings.log";
					public const string W_RelativePosition = "W_RelativePosition.log";
					public const string W_AlternativeFontFixed = "W_AlternativeFontFixed.log";
					public const string W_AlternativeFontVariable = "W_AlternativeFontVariable.log";
					public const string W_AlternativeWindowsFontFixed = "W_AlternativeWindowsFontFixed.log";
					public const string W_AlternativeWindowsFontVariable = "W_AlternativeWindowsFontVariable.log";
					public const string W_WindowsFontWPFCompatibilityFixed = "W_WindowsFontWPFCompatibilityFixed.log";
					public const string W_WindowsFontWPFCompatibilityVariable = "W_WindowsFontWPFCompatibilityVariable.log";
					public const string W_WindowsFontGDICompatibilityFixed = "W_WindowsFontGDICompatibilityFixed.log";
					public const string W_WindowsFontGDICompatibilityVariable = "W_WindowsFontGDICompatibilityVariable.log";
					public const string W_WindowsFont0ptFixed = "W_WindowsFont0ptFixed.log";
					public const string W_WindowsFont0ptVariable = "W_WindowsFont0ptVariable.log";
					public const string W_WindowsFontConvertFixed = "W_WindowsFontConvertFixed.log";
					public const string W_WindowsFontConvertVariable = "W_WindowsFontConvertVariable.log";
					public const string W_TextCheckDigitTypeStartCharFixed = "W_TextCheckDigitTypeStartCharFixed.log";
					public const string W_TextCheckDigitTypeStartCharVariable = "W_TextCheckDigitTypeStartCharVariable.log";
					public const string W_TextCheckDigitTypeStopCharFixed = "W_TextCheckDigitTypeStopCharFixed.log";
					public const string W_TextCheckDigitTypeStopCharVariable = "W_TextCheckDigitTypeStopCharVariable.log";
					public const string W_TextCheckDigitTypeStartStopCharFixed = "W_TextCheckDigitTypeStartStopCharFixed.log";
					public const string W_TextCheckDigitTypeStartStopCharVariable = "W_TextCheckDigitTypeStartStopCharVariable.log";
					/// <summary>
					/// The start, stop and start-stop character keys exist twice, once for text
					/// check digits and once for barcode types, and each of these is split again
					/// into Fixed and Variable.
					/// </summary>
					public const string W_BarcodeTypeStartCharFixed = "W_BarcodeTypeStartCharFixed.log";
					public const string W_BarcodeTypeStartCharVariable = "W_BarcodeTypeStartCharVariable.log";
					public const string W_BarcodeTypeStopCharFixed = "W_BarcodeTypeStopCharFixed.log";
					public const string W_BarcodeTypeStopCharVariable = "W_BarcodeTypeStopCharVariable.log";
					public const string W_BarcodeTypeStartStopCharFixed = "W_BarcodeTypeStartStopCharFixed.log";
					public const string W_BarcodeTypeStartStopCharVariable = "W_BarcodeTypeStartStopCharVariable.log";
					public const string W_AddCdAutomaticSettings = "W_AddCdAutomaticSettings.log";
					public const string W_AutoCheckDigitOfTwoDimensionCodeFixed = "W_AutoCheckDigitOfTwoDimensionCodeFixed.log";
					public const string W_AutoCheckDigitOfTwoDimensionCodeVariable = "W_AutoCheckDigitOfTwoDimensionCodeVariable.log";
					public const string W_AutoStartStopBehaviorOfTwoDimensionCodeFixed = "W_AutoStartStopBehaviorOfTwoDimensionCodeFixed.log";
					public const string W_AutoStartStopBehaviorOfTwoDimensionCodeVariable = "W_AutoStartStopBehaviorOfTwoDimensionCodeVariable.log";
					public const string W_AutoCheckDigitOfCompositeSymbolFixed = "W_AutoCheckDigitOfCompositeSymbolFixed.log";
					public const string W_AutoCheckDigitOfCompositeSymbolVariable = "W_AutoCheckDigitOfCompositeSymbolVariable.log";
					public const string W_AutoStartStopBehaviorOfCompositeSymbolFixed = "W_AutoStartStopBehaviorOfCompositeSymbolFixed.log";
					public const string W_AutoStartStopBehaviorOfCompositeSymbolVariable = "W_AutoStartStopBehaviorOfCompositeSymbolVariable.log";
					public const string W_GraphicData = "W_GraphicData.log";
					public const string W_GraphicObjectPath = "W_GraphicObjectPath.log";
					public const string W_GraphicObjectPaste = "W_GraphicObjectPaste.log";
					public const string W_GraphicObjectCallName = "W_GraphicObjectCallName.log";
					public const string W_LineWidth = "W_LineWidth.log";
					public const string W_BoxLineWidth = "W_BoxLineWidth.log";
					public const string W_FigureLineWidth = "W_FigureLineWidth.log";
					public const string W_FigureLine = "W_FigureLine.log";
					public const string W_LayoutTextPasteEmpty = "W_LayoutTextPasteEmpty.log";
					public const string W_LayoutGraphic = "W_LayoutGraphic.log";
					public const string W_LayoutLine = "W_LayoutLine.log";
					public const string W_LayoutBox = "W_LayoutBox.log";
					public const string W_LayoutReverse = "W_LayoutReverse.log";
					public const string W_LayoutFigureGraphic = "W_LayoutFigureGraphic.log";
					public const string W_LayoutFigureLine = "W_LayoutFigureLine.log";
					public const string W_LayoutFigureTriangle = "W_LayoutFigureTriangle.log";
					public const string W_LayoutFigureCircle = "W_LayoutFigureCircle.log";
					public const string W_LayoutFigureOval = "W_LayoutFigureOval.log";
					public const string W_LayoutRed = "W_LayoutRed.log";
					public const string W_InputFontAlternative = "W_InputFontAlternative.log";
					public const string W_InputFontAlternativeEdit = "W_InputFontAlternativeEdit.log";
					public const string W_InputFontVertical = "W_InputFontVertical.log";
					public const string W_InputFontVerticalEdit = "W_InputFontVerticalEdit.log";
					public const string W_InputInitialValue = "W_InputInitialValue.log";
					public const string W_ImageObjectImage = "W_ImageObjectImage.log";
					public const string W_ImageObjectPath = "W_ImageObjectPath.log";
					public const string W_InvalidCommandOperation = "W_InvalidCommandOperation.log";
					public const string W_ButtonObjectImageSettings = "W_ButtonObjectImageSettings.log";
					public const string W_ButtonObjectImagePath = "W_ButtonObjectImagePath.log";
					public const string W_CheckTableSettings = "W_CheckTableSettings.log";
					public const string W_PrintConditionSettingsCheckTableFixed = "W_PrintConditionSettingsCheckTableFixed.log";
					public const string W_PrintConditionSettingsCheckTableVariable= "W_PrintConditionSettingsCheckTableVariable.log";
					public const string W_TableConvertSettings = "W_TableConvertSettings.log";
					public const string W_TableDisplaySettings = "W_TableDisplaySettings.log";
					public const string W_OdbcSettings = "W_OdbcSettings.log";
					public const string W_LayoutInfoInvalidLayout = "W_LayoutInfoInvalidLayout.log";
					public const string W_LayoutJudgeValueInvalidLayout = "W_LayoutJudgeValueInvalidLayout.log";
					public const string W_InputTypeCheckDate = "W_InputTypeCheckDate.log";
					public const string W_InputEditDisplayDate = "W_InputEditDisplayDate.log";
					public const string W_TableValueRangeExist = "W_TableValueRangeExist.log";
					public const string W_CheckTableValueRangeExist = "W_CheckTableValueRangeExist.log";
					public const string W_LayoutJudgeValueRangeExist = "W_LayoutJudgeValueRangeExist.log";
					public const string W_WindowsFontOffsetNotAvailableAngleFixed = "W_WindowsFontOffsetNotAvailableAngleFixed.log";
					public const string W_WindowsFontOffsetNotAvailableAngleVariable = "W_WindowsFontOffsetNotAvailableAngleVariable.log";
					public const string W_MemoryCardUse = "W_MemoryCardUse.log";
					public const string W_GraphicSizeModesOriginalSize = "W_GraphicSizeModesOriginalSize.log";
				}
				#endregion
				#region OdbcSettingsItemName
				/// <summary>
				/// These keys use an OdbcSettings prefix followed by a Layout or Table group
				/// instead of the struct name, and they carry no .log suffix.
				/// </summary>
				public struct OdbcSettingsItemName {
					public const string LayoutTitle = "OdbcSettings.Layout.Title";
					public const string LayoutDataSourceName = "OdbcSettings.Layout.DataSourceName";
					public const string LayoutOdbcTableName = "OdbcSettings.Layout.OdbcTableName";
					public const string LayoutInputObjects = "OdbcSettings.Layout.InputObjects";
					public const string LayoutComparisonOperator = "OdbcSettings.Layout.ComparisonOperator";
					public const string LayoutLogicalOperator = "OdbcSettings.Layout.LogicalOperator";
					public const string TableTitle = "OdbcSettings.Table.Title";
					public const string TableDataSourceName = "OdbcSettings.Table.DataSourceName";
					public const string TableOdbcTableName = "OdbcSettings.Table.OdbcTableName";
					public const string TableOdbcField = "OdbcSettings.Table.OdbcField";
				}
				#endregion	
			}
			#endregion
		}
		#endregion
		#region Var
		#region GlobalFileInfo
		/// <summary>
		/// Pairs an old path, info and name with a new path and name. All five properties are plain
		/// strings that stay null until they are set.
		/// </summary>
		private class GlobalFileInfo
		{
			public string OldPath { set; get; }
			public string OldInfo { set; get; }
			public string OldName { set; get; }
			public string NewPath { set; get; }
			public string NewName { set; get; }
		}
		#endregion
		#region VariableChildInfo
		/// <summary>
		/// Lets a layout-file VariableObject and a Common.Variable.Data.VariableItem travel
		/// together. Both properties start as null.
		/// </summary>
		public class VariableChildInfo {
			public Telrivia.MultiLabelist.LayoutFile.VariableObject VariableObject { set; get; }
			public TELRIVIA.MLV5.Common.Variable.Data.VariableItem VariableItem { set; get; }
		}
		#endregion
		#region InputItemInfo
		/// <summary>
		/// Identifies one input item by its ReferenceLocationTypes value, its variable number and
		/// its object ID. VariableNo is stored as a string, so any comparison of it is textual.
		/// </summary>
		public class InputItemInfo {
			public Telrivia.MultiLabelist.LayoutFile.ReferenceLocationTypes ReferenceLocationTypes { set; get; }
			public string VariableNo { set; get; }
			public string ObjectID { set; get; }
		}
		#endregion
		#region SortInputItemInfo
		/// <summary>
		/// Binds a file path to a list of InputItemInfo entries. InputItemInfos is null until it is
		/// assigned, so the list must be created before anything is added to it.
		/// </summary>
		public class SortInputItemInfo {
			public string FilePath { set; get; }
			public List<InputItemInfo> InputItemInfos { set; get; }
		}
		#endregion
		#region MLConverterErrorException
		/// <summary>
		/// Carries a resource key whose text becomes the exception message. The class is private to
		/// MLFileConverter, so only the converter can throw it or catch it by type.
		/// </summary>
		private class MLConverterErrorException : Exception
		{
			private readonly string m_sMessageResourceKey;
			private readonly string m_sMesssage;
			/// <summary>
			/// The base Exception constructor is called without a message, so the text reaches
			/// callers only through the Message override. The lookup happens once, when the
			/// exception is constructed.
			/// </summary>
			public MLConverterErrorException(string sMessageResourceKey) {
				this.m_sMessageResourceKey = sMessageResourceKey;
				m_sMesssage = MLFileConverter.GetString(m_sMessageResourceKey);
			}
			/// <summary>
			/// Returns the text found at construction instead of the base message, so nothing that
			/// happens after the throw changes what an existing exception reports.
			/// </summary>
			public override string Message
			{
				get {
					return m_sMesssage;
				}
			}
		}
		#endregion
		#region LogoutItemInfo
		/// <summary>
		/// Describes one item for a log entry: which kind of object was converted, plus its layout,
		/// variable and input details. Parts that do not apply keep the defaults set by the
		/// constructor.
		/// </summary>
		private class LogoutItemInfo {
			/// <summary> 変換対象の種類</summary>
			public ConvertObjectTypes ConvertObjectTypes {
				get;
				set;
			}
			/// <summary> レイアウトオブジェクトの種類</summary>
			public Telrivia.MultiLabelist.LayoutFile.LayoutObjectTypes LayoutObjectTypes {
				get;
				set;
			}
			/// <summary> データ種別</summary>
			public Telrivia.MultiLabelist.LayoutFile.DataTypes LayoutObjectDataTypes {
				get;
				set;
			}
			/// <summary> レイアウトオブジェクト変数名（テーブル名）</summary>
			public string LayoutObjectVariableName {
				get;
				set;
			}
			/// <summary> 変数の種類</summary>
			public Telrivia.MultiLabelist.LayoutFile.VariableTypes VariableTypes {
				get;
				set;
			}
			/// <summary> 変数名</summary>
			public string VariableName {
				get;
				set;
			}
			/// <summary> 入力オブジェクトの種類</summary>
			public Telrivia.MultiLabelist.LayoutFile.InputObjectTypes InputObjectTypes {
				get;
				set;
			}
			/// <summary> 入力オブジェクトの変数名</summary>
			public string InputVariableName {
				get;
				set;
			}

			/// <summary>
			/// Starts every item as ConvertObjectTypes.None with zero enum values and empty names,
			/// so the string properties are not null unless a caller later sets them to null.
			/// </summary>
			public LogoutItemInfo() {
				this.ConvertObjectTypes = ConvertObjectTypes.None;

				// In C# the literal 0 converts implicitly to any enum type, so these assignments
				// compile even if the enum has no member whose value is 0.
				this.LayoutObjectTypes = 0;
				this.LayoutObjectDataTypes = 0;
				this.LayoutObjectVariableName = string.Empty;

				this.VariableTypes = 0;
				this.VariableName = string.Empty;

				this.InputObjectTypes = 0;
				this.InputVariableName = string.Empty;
			}
		}
		#endregion
		#region 変換対象の種類
		/// <summary>
		/// 変換対象の種類
		/// </summary>
		private enum ConvertObjectTypes
		{
			/// <summary>
			/// None = 0 is also the value of an uninitialized field of this enum.
			/// </summary>
			None = 0,
			/// <summary>
			/// デザインオブジェクト
			/// </summary>
			Design = 1,
			/// <summary>
			/// 入力オブジェクト
			/// </summary>
			Input = 2,
			/// <summary>
			/// 変数
			/// </summary>
			Variable = 3
		}
		#endregion
		#region EnumConvertFileMode
		/// <summary>
		/// Casting between this enum and EnumConvertFileType by number would mismatch. Layout is 0
		/// here but 2 there, while Sort is 1 in both.
		/// </summary>
		public enum EnumConvertFileMode
		{
			/// <summary>レイアウトファイル</summary>
			Layout = 0,
			/// <summary>ソートファイル</summary>
			Sort = 1
		}
		#endregion
		#region EnumConvertFileType
		/// <summary>
		/// Unknown = 0 is the default value, so an unset field reads as Unknown. The values 1 to 7
		/// name the file kinds in the order they are declared.
		/// </summary>
		public enum EnumConvertFileType
		{
			/// <summary>不明</summary>
			Unknown = 0,
			/// <summary>ソートファイル</summary>
			Sort = 1,
			/// <summary>レイアウトファイル</summary>
			Layout = 2,
			/// <summary>ヘッドファイル</summary>
			Head = 3,
			/// <summary>テイルファイル</summary>
			Tail = 4,
			/// <summary>環境設定ファイル</summary>
			Global = 5,
			/// <summary>印字条件設定ファイル</summary>
			GlobalTable = 6,
			/// <summary>印字条件検査設定ファイル</summary>
			GlobalCheckTable = 7
		}
		#endregion
		#region LOGFONT
		/// <summary>
		/// Mirrors the Win32 LOGFONT structure field by field. Sequential layout keeps the declared
		/// order, and CharSet.Auto marshals the face name as Unicode on Windows NT-based systems,
		/// which matches LOGFONTW.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct LOGFONT {
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			/// <summary>
			/// ByValTStr with SizeConst 32 embeds a fixed buffer of 32 characters that includes the
			/// terminating null. At most 31 characters of a face name are therefore passed to
			/// native code.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}
		#endregion
		#region EnumMLConverterErrorExceptionHeaderType
		/// <summary>
		/// No explicit values are given, so DesignObject is 0 and each following member is one
		/// higher, ending with LayoutJudgeValue at 9.
		/// </summary>
		private enum EnumMLConverterErrorExceptionHeaderType
		{
			/// <summary> デザインオブジェクト</summary>
			DesignObject,
			/// <summary> 入力オブジェクト</summary>
			InputObject,
			/// <summary> MLV4ファイル種類</summary>
			MLV4FileType,
			/// <summary> グラフィック</summary>
			Graphics,
			/// <summary> 印字条件検査ファイル</summary>
			CheckTables,
			/// <summary> 印字条件ファイル</summary>
			Tables,
			/// <summary> 変数</summary>
			Variables,
			/// <summary> ソート後レイアウトファイル名</summary>
			SortedLayoutName,
			/// <summary> レイアウト指定判定項目</summary>
			LayoutJudgeItem,
			/// <summary> レイアウト指定判定値</summary>
			LayoutJudgeValue
		}
		#endregion
		#region EnumConvertInternalFileResult
		/// <summary>
		/// 内部用変換結果
		/// </summary>
		private enum EnumConvertInternalFileResult
		{
			/// <summary>
			/// OK is 0, so a default-initialized result reads as success. Failures are numbered by
			/// stage: open is 1, convert is 2 and save is 3.
			/// </summary>
			OK = 0,
			/// <summary> 読み込み失敗</summary>
			E_Open = 1,
			/// <summary> 変換失敗</summary>
			E_Convert = 2,
			/// <summary> 保存失敗</summary>
			E_Save = 3,
		}
		#endregion
		#region EnumConvertPresetFileResult
		/// <summary>
		/// プリセットファイル変換結果
		/// </summary>
		private enum EnumConvertPresetFileResult
		{
			/// <summary>
			/// Uses the same numbers as EnumConvertInternalFileResult, but as a separate type it
			/// needs an explicit cast to turn one result into the other.
			/// </summary>
			OK = 0,
			/// <summary> 読み込み失敗</summary>
			E_Open = 1,
			/// <summary> 変換失敗</summary>
			E_Convert = 2,
			/// <summary> 保存失敗</summary>
			E_Save = 3,
		}
		#endregion
		#region MLV4LayoutInfo
		/// <summary>
		/// As a struct, an instance is copied on assignment. Changing a copy taken from an array
		/// therefore leaves the stored element unchanged.
		/// </summary>
		public struct MLV4HeadIndexInfo
		{
			/// <summary> 固定</summary>
			public int Serial;
			/// <summary> 固定</summary>
			public int Page;
			/// <summary> 可変</summary>
			public int Record; //レイアウトインデックス
			/// <summary> 固定</summary>
			public bool Print;
			/// <summary> 固定</summary>
			public bool Enabled;
			//各列の未使用領域
			public int Reserve1;
			public int Reserve2;
			public int Reserve3;
		}
		/// <summary>
		/// Has the same shape as MLV4HeadIndexInfo, plus an extra Line field and only two Reserve
		/// fields.
		/// </summary>
		public struct MLV4LineIndexInfo
		{
			/// <summary> 固定</summary>
			public int Serial;
			/// <summary> 固定</summary>
			public int Page;
			/// <summary> 固定</summary>
			public int Line;   //行で変換した時の適用ページ(行ごとの定義が可変のため)
			/// <summary> 可変</summary>
			public int Record; //レイアウトインデックス
			/// <summary> 固定</summary>
			public bool Print;
			/// <summary> 固定</summary>
			public bool Enabled;
			//各列の未使用領域
			public int Reserve1;
			public int Reserve2;
		}
		#endregion
		#region MLV4InternalDataInfo
		/// <summary>
		/// Values is null in a default instance, so the array must be allocated before any element
		/// is written.
		/// </summary>
		public struct MLV4InternalDataInfo
		{
			/// <summary> 固定</summary>
			public int Record;	//ヘッドに登録されているレイアウトインデックス
			/// <summary> 可変（フィールド有効数に合わせて確保）</summary>
			public string[] Values;
		}
		#endregion
		#region 長さの計測に使用する方向
		/// <summary>
		/// 長さの計測に使用する方向
		/// </summary>
		private enum MeasureDirection
		{
			/// <summary>
			/// Horizontal = 0 is the direction an unset field of this type holds.
			/// </summary>
			Horizontal = 0,
			Vertical = 1
		}
		#endregion
		#region LogFontWeight
		/// <summary>
		/// 太さ
		/// </summary>
		public enum LogFontWeight
		{
			/// <summary>0Ah-B2hから始まる値が未使用時</summary>
			FW_DONTCARE = 0,
			/// <summary>
			/// The values match the Win32 FW_ weight constants. Several names share a value, such
			/// as FW_NORMAL and FW_REGULAR at 400, so turning a number back into a name with
			/// ToString returns only one of them, and which one is not defined.
			/// </summary>
			FW_THIN = 100,
			FW_EXTRALIGHT = 200,
			FW_ULTRALIGHT = 200,
			FW_LIGHT = 300,
			FW_NORMAL = 400,
			FW_REGULAR = 400,
			FW_MEDIUM = 500,
			FW_SEMIBOLD = 600,
			FW_DEMIBOLD = 600,
			FW_BOLD = 700,
			FW_EXTRABOLD = 800,
			FW_ULTRABOLD = 800,
			FW_HEAVY = 900,
			FW_BLACK = 900,
		}
		#endregion
		#endregion
	}
}
