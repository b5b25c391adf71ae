
/*
 * Converts an error code string raised by the component layer into the integer error number used
 * by the print code. ConvertPrintError handles two forms of code. A code starting with "Cmp"
 * carries its number in its own digits and is parsed directly, while "Err" and "Wrn" codes are
 * looked up in a fixed switch table. The nested Const.Error holds named Cmp codes, so raising one
 * of those names and converting it yields the number written in the string. Any code that neither
 * path recognises becomes 202.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// コンポーネントエラーコードを旧ML4.1の内部エラー番号変換クラス
    /// </summary>
    /// <remarks>コンポーネントクラス専用の変換クラス。<para />
    /// ML4.0の時代に作られたML4.1のXML解析ロジックがML5のコンポーネントクラス側に残っています。
    /// XMLの解析の修正であったり、新ロジックを組み込むコストが非常に高いため、
    /// ここ@Err@で変換テーブルを持ち、コンポーネントクラスで出力されたエラーを
    /// ML4.1時代に使われていた数値に変換しています。
    /// </remarks>
    internal sealed class MLComponentErrorConverter
    {
        /// <summary>
        /// Holds only compile-time constants and no instance state, so members are reached as
        /// MLComponentErrorConverter.Const.Error.Name.
        /// </summary>
        public class Const
        {
            /// <summary>
            /// Every constant here starts with "Cmp" and is longer than three characters, so
            /// ConvertPrintError takes its prefix branch and returns the digits as an int:
            /// FindLocalVariable "Cmp00000320" gives 320. Changing a value here therefore changes
            /// the converted error number as well.
            /// </summary>
            public struct Error
            {
                public const string FindLocalVariable = "Cmp00000320";
                public const string FindGlobalVariable = "Cmp00000321";

                public const string InvalidSequence = "Cmp00000800";
                public const string MultiSheetQty = "Cmp00000801";
                public const string Formoverlay = "Cmp00000803";

                /// <summary>
                /// RFID codes come in Local/Global pairs on consecutive numbers, e.g.
                /// RFIDLocalInvalidInputType gives 340 and RFIDGlobalInvalidInputType gives 341, so
                /// the two scopes always convert to different numbers.
                /// </summary>
                public const string RFIDLocalInvalidInputType = "Cmp00000340";
                public const string RFIDGlobalInvalidInputType = "Cmp00000341";
                public const string RFIDLocalInvalidMinLength = "Cmp00000342";
                public const string RFIDGlobalInvalidMinLength = "Cmp00000343";
                public const string RFIDLocalInvalidMaxLength = "Cmp00000344";
                public const string RFIDGlobalInvalidMaxLength = "Cmp00000345";
                public const string RFIDLocalInvalidLength = "Cmp00000346";
                public const string RFIDGlobalInvalidLength = "Cmp00000347";
                public const string RFIDLocalInvalidInputTypeBinary = "Cmp00000348";
                public const string RFIDGlobalInvalidInputTypeBinary = "Cmp00000349";
                public const string RFIDLocalConvertAIData = "Cmp00000433";
                public const string RFIDGlobalConvertAIData = "Cmp00000434";
                public const string RFIDLocalInvalidMaxData = "Cmp00000437";
                public const string RFIDGlobalInvalidMaxData = "Cmp00000438";
                public const string RFIDLocalInvalidFixedFilterValue = "Cmp00000439";
                public const string RFIDGlobalInvalidFixedFilterValue = "Cmp00000440";


                /// <summary>
                /// These five codes convert to 62 through 66, one number per file kind named in
                /// each constant.
                /// </summary>
                public const string InvalidGlobalFileVersion = "Cmp00000062";
                public const string InvalidHeadFileVersion = "Cmp00000063";
                public const string InvalidTailFileVersion = "Cmp00000064";
                public const string InvalidTableFileVersion = "Cmp00000065";
                public const string InvalidCheckTableFileVersion = "Cmp00000066";
            }
        }

        /// <summary>
        /// Returns an error number for sError and falls back to 202 for unknown input. A null
        /// argument throws NullReferenceException at the Length check. A "Cmp" code whose remainder
        /// is not a valid int, such as "CmpX", throws FormatException from int.Parse.
        /// </summary>
        public static int ConvertPrintError(string sError)
        {
            // The length test keeps Substring(0, 3) from throwing on strings shorter than three
            // characters. The bare string "Cmp" also fails it and drops to the switch, where it
            // hits default. int.Parse accepts leading zeros, so "Cmp00000801" becomes 801.
            if (sError.Length > 3 && sError.Substring(0, 3) == "Cmp")
            {
                //ML_PRN_0x 
                return int.Parse(sError.Substring(3));
            }

            // Exact, case-sensitive match on the whole string, so a code with extra whitespace or
            // lower-case letters misses every case and returns 202. Many Err and Wrn codes with
            // the same digits map to the same number, e.g. Err06010102 and Wrn06010102 both give
            // 403, but not all do.
            switch (sError)
            {
                case "Wrn00000001": return 202;
                case "Err01000001": return 202;
                case "Err02000001": return 202;
                case "Wrn02000002": return 202;
                case "Wrn02000003": return 51;
                case "Err02000004": return 51;
                case "Err02000104": return 151;
                case "Err02000201": return 202;
                case "Err03010001": return 101;
                case "Err03010101": return 152;
                case "Err03020001": return 102;
                case "Err03020101": return 153;
                case "Err04010101": return 100;  // ML_PRN_00
                case "Err04010102": return 103;  // ML_PRN_03
                case "Err04010103": return 100;  // ML_PRN_00 Cmp00000202
                case "Err05010001": return 202;
                case "Err06010101": return 303;
                case "Err06010102": return 403;
                case "Wrn06010102": return 403;
                case "Err06010103": return 403;
                case "Wrn06010103": return 403;
                case "Err06010104": return 404;
                case "Wrn06010104": return 404;
                case "Err06010105": return 403;
                case "Wrn06010105": return 403;
                case "Err06010201": return 202;
                case "Err06010301": return 202;
                case "Err06010401": return 413;
                case "Wrn06010401": return 413;
                case "Err06010501": return 408;
                case "Wrn06010501": return 408;
                case "Err06010601": return 408;
                case "Wrn06010601": return 408;
                case "Err06010701": return 409;
                case "Wrn06010701": return 409;
                case "Err06010801": return 202;
                case "Err06010901": return 202;
                case "Err06011001": return 202;
                case "Err06011101": return 411;
                case "Err06020101": return 400;
                case "Wrn06020101": return 400;
                case "Err06020102": return 400;
                case "Err06020103": return 400;
                case "Wrn06020103": return 400;
                case "Err06020104": return 400;
                case "Err06020105": return 400;
                case "Err06020106": return 400;
                case "Wrn06020106": return 400;
                case "Err06020201": return 400;
                case "Wrn06020201": return 400;
                case "Err06020202": return 400;
                case "Wrn06020202": return 400;
                case "Err06020203": return 300;
                case "Err06020204": return 400;
                case "Wrn06020204": return 400;
                case "Err06020301": return 400;
                case "Wrn06020301": return 400;
                case "Err06020302": return 400;
                case "Wrn06020302": return 400;
                case "Err06020303": return 400;
                case "Err06020304": return 400;
                case "Err06020305": return 400;
                case "Err06020306": return 302;
                case "Err06020307": return 400;
                case "Err06020308": return 400;
                case "Err06030101": return 301;
                case "Err06030201": return 308;
                case "Err06040101": return 304;
                case "Err06040102": return 405;
                case "Wrn06040102": return 405;
                case "Err06040201": return 406;
                case "Wrn06040201": return 406;
                case "Err06040301": return 306;
                case "Err06040302": return 407;
                case "Wrn06040302": return 407;
                case "Err06040401": return 410;
                case "Err06040402": return 410;
                case "Wrn06040402": return 410;
                case "Err06050101": return 310;
                case "Err06050102": return 309;
                case "Err06050103": return 310;
                case "Err06050201": return 309;
                case "Err06050202": return 309;
                case "Err06050203": return 307;
                case "Err06050301": return 202;
                case "Err06050401": return 202;
                case "Err06050501": return 202;
                case "Err06050601": return 309;
                case "Err06060101": return 430;
                case "Wrn06060101": return 430;
                case "Err06060202": return 431;
                case "Err06070101": return 432;
                // Err06080101 to Err06080104 map to 433, 435, 437 and 439; 433, 437 and 439 are
                // also the numbers of RFIDLocal constants in Const.Error.
                case "Err06080101": return 433;
                case "Err06080102": return 435;
                case "Err06080103": return 437;
                case "Err06080104": return 439;
                case "Err07010001": return 202;
                case "Wrn07010101": return 320;  // ML_PRN_20
                case "Err07010101": return 320;  // ML_PRN_20
                // Here the warning and error forms of the same digits differ: Wrn07010102 gives
                // 414 while Err07010102 gives 415.
                case "Wrn07010102": return 414;
                case "Err07010102": return 415;
                case "Err07010103": return 154;
                case "Err07010104": return 450;
                case "Err07010105": return 602;
                case "Err07020101": return 600;
                case "Err07020102": return 410;
                case "Wrn07020102": return 410;
                case "Err07020103": return 470;
                case "Err07020104": return 471;
                case "Err07020105": return 472;
                case "Err07020106": return 473;
                case "Err07030101": return 601;
                case "Err07030102": return 410;
                case "Wrn07030102": return 410;
                case "Err07040101": return 601;
                case "Err07050101": return 601;
                case "Wrn07060101": return 330;
                case "Err07060101": return 330;
                case "Wrn07060102": return 333;
                case "Err07060102": return 333;
                case "Wrn07060103": return 332;
                case "Err07060103": return 332;
                // Err07070101 to Err07070105 step by 2 from 340 to 348, the same numbers the
                // RFIDLocal constants 340 to 348 in Const.Error convert to.
                case "Err07070101": return 340;
                case "Err07070102": return 342;
                case "Err07070103": return 344;
                case "Err07070104": return 346;
                case "Err07070105": return 348;
                case "Err08000001": return 806;
                case "Err09010001": return 202;
                case "Err09010099": return 202;
                case "Err09020001": return 202;
                case "Err09020002": return 202;
                case "Err09020003": return 600;
                case "Err09020004": return 202;
                case "Err09020005": return 202;
                case "Err09020006": return 333;
                case "Wrn09020007": return 333;
                case "Err09020008": return 333;
                case "Err09020009": return 610;
                case "Wrn09020010": return 610;
                case "Err09020011": return 202;
                case "Wrn09020012": return 611;
                case "Err09020099": return 202;
                case "Err09030001": return 202;
                case "Err09030099": return 202;
                case "Err09040001": return 202;
                case "Err10000001": return 202;
                case "Wrn11000001": return 202;
                case "Wrn12010001": return 110;
                case "Err12010002": return 120;
                case "Wrn12020001": return 111;
                case "Err12020002": return 121;
                case "Wrn13000001": return 202;
                case "Wrn13000002": return 202;
                case "Wrn99000001": return 202;
                // Case order has no effect in a string switch, and duplicate labels would not
                // compile. Entries such as this one and Err06010106 below can therefore sit out of
                // numeric order without changing any result.
                case "Err09020013": return 130;
                // The Err14 group maps in sequence: Err14000001 gives 850, and so on through
                // Err14000009, which gives 858.
                case "Err14000001": return 850;
                case "Err14000002": return 851;
                case "Err14000003": return 852;
                case "Err14000004": return 853;
                case "Err14000005": return 854;
                case "Err14000006": return 855;
                case "Err14000007": return 856;
                case "Err14000008": return 857;
                case "Err14000009": return 858;
                case "Err06010106": return 414; // AI部分がテーブル項目参照中にテーブルを更新した際に発生する
                // Any unlisted code, including a well-formed Err or Wrn code missing from the
                // table, gives 202. Many listed entries also return 202, so a caller cannot tell
                // an unmapped code from those.
                default: return 202;
            }

        }
    }
}
