/*
 * Holds the shared constants of the print code: control characters and marker strings that
 * separate or flag items inside data strings, prefixes for graphic paths, and nested structs that
 * group index constants. The nested structs contain only consts, so they work as named groups
 * reached as StaticConst.X.Y and are never filled with data. Under DesignObjectData each object
 * kind gives the number of data items it carries and, in its DataIndex, the position of each item,
 * so code reading an object's data array uses the two together. PrintInputData and
 * PrintVariableData do the same for the leading header fields of a record, and RfidLength lists
 * three forms of size per tag.
 */
using System;

namespace TELRIVIA.MLV5.Common.Print
{
	public class StaticConst
	{
		/// <summary>
		/// BinaryBegin, BinaryEnd and ItemDiv are ASCII control characters, which lie outside the
		/// printable range used by ordinary text.
		/// </summary>
		public const Char BinaryBegin = (char)0x04;
		public const Char BinaryEnd = (char)0x05;
		public const Char ItemDiv = (char)0x06;

		public const String PrefixGraphicPath = "Path=";
		public const String PrefixGraphicLocal = "Local=";
		public const String PrefixGraphicGlobal = "Global=";

		public const Char CompositDiv = '|';

		public const String AIDelimiter = "<-->";

		/// <summary>
		/// These take the two control codes right after ItemDiv, so 0x04 through 0x08 are all in
		/// use as markers here; a new marker needs a value outside that run.
		/// </summary>
		public const Char AiIndicatorStart = (char)0x07;
		public const Char AiIndicatorEnd = (char)0x08;

		public const String NotPrintItem = "@NOT_PRINT_ITEM@";
		public const String Function1 = ">F";		// SML/DLV5
		public const String Function1Expanded = "#";	// SML
		public const String Function1GS1QRCode = "@1";	// MLV5+

		public const Char EscCharacter = (char)0x1B;

		public const String RfidDelimiter = "<__>";
		public const String RfidFilterDataDelimiter = "<-RFID_Filter->";

		public const string FilterValueFixedError = "@FilterValueFixedError@";

		/// <summary>
		/// LayoutType is a set of Int32 constants, not an enum, so callers compare raw integers 0,
		/// 1 and 2.
		/// </summary>
		public struct LayoutType
		{
			public const Int32 Main = 0;
			public const Int32 Head = 1;
			public const Int32 Tail = 2;
		}

		/// <summary>
		/// In every object struct below except Format, DataCount equals the number of entries in
		/// its DataIndex, and those entries run from 0 upward; e.g. Text has DataCount 4 with Data
		/// at 0 through LineGroundColor at 3. Adding an item means raising DataCount and adding the
		/// next index together.
		/// </summary>
		public struct DesignObjectData
		{
			/// <summary>
			/// This DataIndex is a single constant, separate from the nested DataIndex structs; its
			/// value 0 matches the Data index of every object kind.
			/// </summary>
			public const Int32 DataIndex = 0;

			public struct AutoShape
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			public struct Barcode
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			public struct Circle
			{
				public const Int32 DataCount = 3;

				public struct DataIndex
				{
					public const Int32 Data = 0;
					public const Int32 ForeGroundColor = 1;
					public const Int32 BackGroundColor = 2;
				}
			}

			public struct Command
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			public struct CompositeSymbol
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			/// <summary>
			/// Format has no DataCount; it only groups the comma delimiter, the double-quote
			/// qualifier and three flags for quoting and trimming fields.
			/// </summary>
			public struct Format
			{
				// デリミタ・コード
				public const Char DelimitedChar = ',';
				// テキスト修飾・コード
				public const Char QuotedChar = '\"';

				public const Boolean HasFieldsEnclosedInQuotes = true;

				public const Boolean AddQuateMarkAllField = true;

				public const Boolean IsTrimSpaceTab = false;
			}

			public struct Graphic
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			public struct Line
			{
				public const Int32 DataCount = 2;

				public struct DataIndex
				{
					public const Int32 Data = 0;
					public const Int32 ForeGroundColor = 1;
				}
			}

			public struct Rectangle
			{
				public const Int32 DataCount = 3;	// データ中にPrintObject流の情報を持つため

				public struct DataIndex
				{
					public const Int32 Data = 0;
					public const Int32 ForeGroundColor = 1;
					public const Int32 BackGroundColor = 2;
				}
			}

			public struct RedArea
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			public struct Reverse
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			public struct Rfid
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}

			public struct Table
			{
				public const Int32 DataCount = 3;	// データ中にPrintObject流の情報を持つため

				public struct DataIndex
				{
					public const Int32 Data = 0;
					public const Int32 ForeGroundColor = 1;
					public const Int32 BackGroundColor = 2;
				}
			}

			public struct Text
			{
				public const Int32 DataCount = 4;	// データ中にPrintObject流の情報を持つため

				public struct DataIndex
				{
					public const Int32 Data = 0;
					public const Int32 ForeGroundColor = 1;
					public const Int32 BackGroundColor = 2;
					public const Int32 LineGroundColor = 3;
				}
			}

			public struct Triangle
			{
				public const Int32 DataCount = 3;

				public struct DataIndex
				{
					public const Int32 Data = 0;
					public const Int32 ForeGroundColor = 1;
					public const Int32 BackGroundColor = 2;
				}
			}

			public struct TwoDimensionCode
			{
				public const Int32 DataCount = 1;

				public struct DataIndex
				{
					public const Int32 Data = 0;
				}
			}
		}

		/// <summary>
		/// Off is 0, On is 1 and None is 2, so None is a third state and a nonzero value does not
		/// by itself mean On.
		/// </summary>
		public struct SortCutType
		{
			public const Int32 On = 0x01;
			public const Int32 Off = 0x00;
			public const Int32 None = 0x02;
		}

		public struct PreviewData
		{
			public const String FileName = "PreviewData.csv";
		}

		public struct PrintInputData
		{
			/// <summary>
			/// HeaderItemCount 4 is one more than the last index, SortCut at 3, so a record needs
			/// at least this many leading fields for every index to address one.
			/// </summary>
			public const Int32 HeaderItemCount = 4;

			public struct HeaderItemIndex
			{
				public const Int32 PageNum = 0x00;
				public const Int32 LineNum = 0x01;
				public const Int32 PrintQty = 0x02;
				public const Int32 SortCut = 0x03;
			}
		}

		public struct PrintVariableData
		{
			/// <summary>
			/// HeaderItemCount 14 is one more than the last index, VariableSheetHeight at 0x0D
			/// (13); the count and the index list change together.
			/// </summary>
			public const Int32 HeaderItemCount = 14;

			public struct HeaderItemIndex
			{
				public const Int32 RecordNum = 0x00;
				public const Int32 PrintQty = 0x01;
				public const Int32 TotalPrintQty = 0x02;
				public const Int32 CutQty = 0x03;
				public const Int32 SortType = 0x04;
				public const Int32 CutType = 0x05;
				public const Int32 HeadLayout = 0x06;
				public const Int32 TailLayout = 0x07;
				public const Int32 RelationalLayout = 0x08;
				public const Int32 LayoutFilePath = 0x09;

				public const Int32 GlobalFilePath = 0x0a;

				public const Int32 IsMultiSetting = 0x0B;
				public const Int32 MultiSheetNumber = 0x0C;
				public const Int32 VariableSheetHeight = 0x0D;
			}
		}

		// RFIDタグ・サイズ
		public struct RfidLength
		{
			// RFID : I_CODE_SLI
			public const Int32 I_CODE_SLI = 112;
			/// <summary>
			/// For each of the three tags the _HEX value is twice and the _BINARY value eight times
			/// the plain value, e.g. 112, 224 and 896 here.
			/// </summary>
			public const Int32 I_CODE_SLI_HEX = 224;
			public const Int32 I_CODE_SLI_BINARY = 896;

			// RFID : I_CODE_SLIX2
			public const Int32 I_CODE_SLIX2 = 316;
			public const Int32 I_CODE_SLIX2_HEX = 632;
			public const Int32 I_CODE_SLIX2_BINARY = 2528;

			// RFID : TAG-IT™HF-I Pro
			public const Int32 TAG_IT_HF_I = 256;
			public const Int32 TAG_IT_HF_I_HEX = 512;
			public const Int32 TAG_IT_HF_I_BINARY = 2048;
		}
	}
}
