/*
 * Gathers constants shared by the print code: control characters and string markers that split and
 * tag item data, delimiters for AI and RFID data, and index tables for the parts of each design
 * object's data. Nested structs act only as named scopes, so a value is read as, for example,
 * StaticConst.DesignObjectData.Text.DataIndex.ForeGroundColor. Nothing here holds state or runs
 * code. In the RFID length table every HEX length is twice and every BINARY length eight times the
 * plain length, e.g. 112, 224 and 896 for I-CODE SLI.
 */
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// スタティックな定数群。
    /// </summary>
    /// <remarks>start2_#97 -Init-
    ///     スコープ指定を明確にするため、
    ///     プロパティをスコープ指定した構造体に格納する。
    /// end2_#97 -Init-</remarks>
    public class StaticConst
    {
        /// <summary>
        /// Each of these chars is built from its numeric code, so it compares directly with
        /// characters in a string without an escape sequence.
        /// </summary>
        public const char BinaryBegin = (char)4;
        public const char BinaryEnd = (char)5;
        public const char ItemDiv = (char)6;
        /// <summary>
        /// The three graphic prefixes end with '=', so the value begins right after the prefix
        /// text.
        /// </summary>
        public const string PrefixGraphicPath = "Path=";
        public const string PrefixGraphicLocal = "Local=";
        public const string PrefixGraphicGlobal = "Global=";
        /// <summary>
        /// CompositDiv is a plain printable '|', unlike the control-character separators above.
        /// </summary>
        public const char CompositDiv = '|';

        public const string AIDelimiter = "<-->";

        /// <summary> AI情報 文節開始 </summary>
        public const char AiIndicatorStart = (char)0x07;
        /// <summary> AI情報 文節終了 </summary>
        public const char AiIndicatorEnd = (char)0x08;

        /// <summary>
        /// 印刷対象外を示す文字列
        /// </summary>
        /// <remarks>start2_#84 -Init-
        ///     機種依存文字を削除
        /// end2_#84 -Init-</remarks>
        public const string NotPrintItem = "@NOT_PRINT_ITEM@";

        /// <summary>
        /// ファンクション１
        /// </summary>
        public const string Function1 = ">F";
        /// <summary>
        /// ファンクション１展開値
        /// </summary>
        public const string Function1Expanded = "#";

        /// <summary>
        /// ファンクション１GS1QRCode
        /// </summary>
        public const string Function1GS1QRCode = "@1";

        /// <summary>
        /// <br>エスケープ文字</br>
        /// </summary>
        public const char EscCharacter = '\x1b';

        /// <summary>
        /// These are multi-character delimiters, so splitting on them needs the string-separator
        /// overloads rather than the char ones.
        /// </summary>
        public const string RfidDelimiter = "<__>";

        public const string RfidFilterDataDelimiter = "<-RFID_Filter->";

        public const string FilterValueFixedError = "@FilterValueFixedError@";

        /// <summary>
        /// 図形オブジェクトのデータ部インデックス情報
        /// </summary>
        /// <remarks>start2_#97 -Init-</remarks>
        public struct DesignObjectData
        {
            /// <summary>
            /// The outer DataIndex is 0, the same index that every nested Data constant uses for
            /// the main data part.
            /// </summary>
            public const int DataIndex = 0;

            /// <summary>
            /// In every nested struct that has DataCount, DataCount equals the highest DataIndex
            /// value plus one, giving the length of that object's data array. For example, Text has
            /// indices 0 to 3 and DataCount 4, and Line has 0 and 1 and DataCount 2.
            /// </summary>
            public struct AutoShape
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            public struct Barcode
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            /// <summary>
            /// Circle, Rectangle, Table and Triangle share the same three-part layout: data,
            /// foreground colour, background colour.
            /// </summary>
            public struct Circle
            {
                public const int DataCount = 3;
                public struct DataIndex
                {
                    public const int Data = 0;
                    public const int ForeGroundColor = 1;
                    public const int BackGroundColor = 2;
                }
            }
            public struct Command
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            public struct CompositeSymbol
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            /// <summary>
            /// Format has no DataCount or DataIndex. It holds settings for comma-separated fields
            /// with double-quote quoting, where every field is quoted and spaces and tabs are kept.
            /// </summary>
            public struct Format
            {
                /// <summary>
                /// 単語区切り文字
                /// </summary>
                public const char DelimitedChar = ',';
                /// <summary>
                /// 引用符
                /// </summary>
                public const char QuotedChar = '"';
                /// <summary>
                /// 引用符を付けたフィールドを持つか
                /// </summary>
                public const bool HasFieldsEnclosedInQuotes = true;
                /// <summary>
                /// すべてのフィールドに引用符を付けるか
                /// </summary>
                public const bool AddQuateMarkAllField = true;
                /// <summary>
                /// スペース、タブ削除
                /// </summary>
                public const bool IsTrimSpaceTab = false;

            }
            public struct Graphic
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            public struct Line
            {
                public const int DataCount = 2;
                public struct DataIndex
                {
                    public const int Data = 0;
                    public const int ForeGroundColor = 1;
                }
            }
            public struct Rectangle
            {
                public const int DataCount = 3;
                public struct DataIndex
                {
                    public const int Data = 0;
                    public const int ForeGroundColor = 1;
                    public const int BackGroundColor = 2;
                }
            }
            public struct RedArea
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            public struct Reverse
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            public struct Rfid
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
            public struct Table
            {
                public const int DataCount = 3;
                public struct DataIndex
                {
                    public const int Data = 0;
                    public const int ForeGroundColor = 1;
                    public const int BackGroundColor = 2;
                }
            }
            /// <summary>
            /// Text is the only layout with a fourth part, LineGroundColor at index 3.
            /// </summary>
            public struct Text
            {
                public const int DataCount = 4;
                public struct DataIndex
                {
                    public const int Data = 0;
                    public const int ForeGroundColor = 1;
                    public const int BackGroundColor = 2;
                    public const int LineGroundColor = 3;
                }
            }
            public struct Triangle
            {
                public const int DataCount = 3;
                public struct DataIndex
                {
                    public const int Data = 0;
                    public const int ForeGroundColor = 1;
                    public const int BackGroundColor = 2;
                }
            }
            public struct TwoDimensionCode
            {
                public const int DataCount = 1;
                public struct DataIndex
                {
                    public const int Data = 0;
                }
            }
        }
        /// <summary>
        /// ファイルタイプ
        /// </summary>
        public struct LayoutType
        {
            /// <summary>
            /// Main, head and tail layouts are told apart by these three distinct integers.
            /// </summary>
            public const int Main = 0;
            public const int Head = 1;
            public const int Tail = 2;
        }
        /// <summary>
        /// プレビューで使用するデータ
        /// </summary>
        /// <remarks>end2_#97 -Init-</remarks>
        public struct PreviewData
        {
            public const string FileName = "PreviewData.csv";
        }
        /// <summary>
        /// 印刷時のD0,D1用
        /// </summary>
        public struct PrintInputData
        {
            /// <summary>
            /// HeaderItemCount 4 matches the four indices 0 to 3 below.
            /// </summary>
            public const int HeaderItemCount = 4;
            public struct HeaderItemIndex
            {
                public const int PageNum = 0;   //モニターのインデックスはここで定義した番号+1であることにご注意ください。
                public const int LineNum = 1;   //モニターのインデックスはここで定義した番号+1であることにご注意ください。
                public const int PrintQty = 2;  //モニターのインデックスはここで定義した番号+1であることにご注意ください。
                public const int SortCut = 3;  //モニターのインデックスはここで定義した番号+1であることにご注意ください。
            }
        }

        /// <summary>
        /// 印刷時のD5,D6用
        /// </summary>
        public struct PrintVariableData
        {
            /// <summary>
            /// HeaderItemCount 14 matches the indices 0 to 13 below, which run without gaps.
            /// </summary>
            public const int HeaderItemCount = 14;

            public struct HeaderItemIndex
            {
            public const int RecordNum = 0;     //モニターのインデックスはここで定義した番号+1であることにご注意ください。  22 -> 0
            public const int PrintQty = 1;      //モニターのインデックスはここで定義した番号+1であることにご注意ください。  23 -> 1
            public const int TotalPrintQty = 2; //モニターのインデックスはここで定義した番号+1であることにご注意ください。  24 -> 2
            public const int CutQty = 3;        //モニターのインデックスはここで定義した番号+1であることにご注意ください。  25 -> 3
            public const int SortType = 4;      //モニターのインデックスはここで定義した番号+1であることにご注意ください。  26 -> 4
            public const int CutType = 5;       //モニターのインデックスはここで定義した番号+1であることにご注意ください。  27 -> 5
            public const int HeadLayout = 6;    //モニターのインデックスはここで定義した番号+1であることにご注意ください。  29 -> 6
            public const int TailLayout = 7;    //モニターのインデックスはここで定義した番号+1であることにご注意ください。  30 -> 7
            public const int RelationalLayout = 8;  //モニターのインデックスはここで定義した番号+1であることにご注意ください。  31 -> 8
            public const int LayoutFilePath = 9;    //モニターのインデックスはここで定義した番号+1であることにご注意ください。  32 -> 9
            public const int GlobalFilePath = 10;   //モニターのインデックスはここで定義した番号+1であることにご注意ください。  33 -> 10
            public const int IsMultiSetting = 11;   //モニターのインデックスはここで定義した番号+1であることにご注意ください。  34 -> 11
            public const int MultiSheetNumber = 12;  //モニターのインデックスはここで定義した番号+1であることにご注意ください。  35 -> 12
            public const int VariableSheetHeight = 13;  //モニターのインデックスはここで定義した番号+1であることにご注意ください。  36 -> 13
           }
        }
        /// <summary>
        /// RFIDデータの文字数
        /// </summary>
        public struct RfidLength
        {
            /// <summary> I-CODE SLI </summary>
            public const int I_CODE_SLI = 112;
            /// <summary> I-CODE SLI HEX変換後 </summary>
            public const int I_CODE_SLI_HEX = 224;
            /// <summary> I-CODE SLI 入力BINARY変換後</summary>
            public const int I_CODE_SLI_BINARY = 896;

            /// <summary> I-CODE SLIx2 </summary>
            public const int I_CODE_SLIX2 = 316;
            /// <summary> I-CODE SLIX2 HEX変換後 </summary>
            public const int I_CODE_SLIX2_HEX = 632;
            /// <summary> I-CODE SLIx2 BINARY変換後 </summary>
            public const int I_CODE_SLIX2_BINARY = 2528;

            /// <summary> TAG-IT HFI </summary>
            public const int TAG_IT_HF_I = 256;
            /// <summary> TAG-IT HFI HEX変換後 </summary>
            public const int TAG_IT_HF_I_HEX = 512;
            /// <summary> TAG-IT HFI BINARY変換後 </summary>
            public const int TAG_IT_HF_I_BINARY = 2048;
        }
        /// <summary>
        /// ソートカットタイプ指定
        /// </summary>
        public struct SortCutType
        {
            /// <summary>
            /// Three states rather than a bool: None (2) is distinct from both On (1) and Off (0).
            /// </summary>
            public const int On = 1;
            public const int Off = 0;
            public const int None = 2;
        }
    }
}
