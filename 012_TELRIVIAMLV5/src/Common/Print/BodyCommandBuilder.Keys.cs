namespace TELRIVIA.MLV5.Common.Print
{
    public partial class BodyCommandBuilder
    {
        /// <summary>
        /// ボディコマンド置換表のキー（オブジェクトの種類）。
        /// シンボルは EnumSymbolTypes の名前、図形は "Graphic" "Reverse" などの名前で引くので、各キーは名前そのもの。
        /// </summary>
        private static class Type
        {
            /// <summary>
            /// Each string must stay equal to the name the table is looked up by. A value can only
            /// change together with the table and whatever produces that name. Renaming just the
            /// constant leaves matching unchanged.
            /// </summary>
            public const string Arc = "Arc";
            public const string Codabar = "Codabar";
            public const string Code128 = "Code128";
            public const string Code39 = "Code39";
            public const string Code93 = "Code93";
            public const string DataMatrix = "DataMatrix";
            public const string Ean13_Composite = "Ean13_Composite";
            public const string Ean8_Composite = "Ean8_Composite";
            public const string Graphic = "Graphic";
            public const string Gs1DataBar_Expanded = "Gs1DataBar_Expanded";
            public const string Gs1DataBar_ExpandedComposite = "Gs1DataBar_ExpandedComposite";
            public const string Gs1DataBar_ExpandedStacked = "Gs1DataBar_ExpandedStacked";
            public const string Gs1DataBar_ExpandedStackedComposite = "Gs1DataBar_ExpandedStackedComposite";
            public const string Gs1DataBar_Limited = "Gs1DataBar_Limited";
            public const string Gs1DataBar_LimitedComposite = "Gs1DataBar_LimitedComposite";
            public const string Gs1DataBar_Omnidirectional = "Gs1DataBar_Omnidirectional";
            public const string Gs1DataBar_OmnidirectionalComposite = "Gs1DataBar_OmnidirectionalComposite";
            public const string Gs1DataBar_Stacked = "Gs1DataBar_Stacked";
            public const string Gs1DataBar_StackedComposite = "Gs1DataBar_StackedComposite";
            public const string Gs1DataBar_StackedOmnidirectional = "Gs1DataBar_StackedOmnidirectional";
            public const string Gs1DataBar_StackedOmnidirectionalComposite = "Gs1DataBar_StackedOmnidirectionalComposite";
            public const string Gs1DataBar_Truncated = "Gs1DataBar_Truncated";
            public const string Gs1DataBar_TruncatedComposite = "Gs1DataBar_TruncatedComposite";
            public const string Gs1_128 = "Gs1_128";
            public const string Gs1_128_CompositeCCAB = "Gs1_128_CompositeCCAB";
            public const string Gs1_128_CompositeCCC = "Gs1_128_CompositeCCC";
            public const string Gs1_DataMatrix = "Gs1_DataMatrix";
            public const string Gs1_QrCode = "Gs1_QrCode";
            public const string HorizontalLine = "HorizontalLine";
            public const string Industrial2of5 = "Industrial2of5";
            public const string Itf = "Itf";
            public const string JanEan13 = "JanEan13";
            public const string JanEan8 = "JanEan8";
            public const string Kanji16 = "Kanji16";
            public const string Kanji22 = "Kanji22";
            public const string Kanji22MB = "Kanji22MB";
            public const string Kanji24 = "Kanji24";
            public const string Kanji32 = "Kanji32";
            public const string Kanji40 = "Kanji40";
            public const string M = "M";
            public const string Matrix2of5 = "Matrix2of5";
            public const string MaxiCode = "MaxiCode";
            public const string MicroPdf = "MicroPdf";
            public const string MicroQr = "MicroQr";
            public const string Multilingual = "Multilingual";
            public const string OCR_A = "OCR_A";
            public const string OCR_A_None_Description = "OCR_A_None_Description";
            public const string OCR_B = "OCR_B";
            public const string OCR_B_None_Description = "OCR_B_None_Description";
            public const string Outline = "Outline";
            public const string OutlineKanji = "OutlineKanji";
            public const string POP = "POP";
            public const string Pdf417 = "Pdf417";
            public const string QrCode_Model1 = "QrCode_Model1";
            public const string QrCode_Model2 = "QrCode_Model2";
            public const string RFID = "RFID";
            public const string Rectangle = "Rectangle";
            public const string RedArea = "RedArea";
            public const string Reverse = "Reverse";
            public const string RmQr = "RmQr";
            public const string S = "S";
            public const string SATOC_M = "SATOC_M";
            public const string SATOC_S = "SATOC_S";
            public const string SATOC_U = "SATOC_U";
            public const string Scalable = "Scalable";
            public const string SecurityQr = "SecurityQr";
            public const string ShortCodabar = "ShortCodabar";
            public const string StdCartonId_Gs1_128 = "StdCartonId_Gs1_128";
            public const string Triangle = "Triangle";
            public const string U = "U";
            public const string UpcA = "UpcA";
            public const string UpcA_Composite = "UpcA_Composite";
            public const string UpcA_Printer = "UpcA_Printer";
            public const string UpcE = "UpcE";
            public const string UpcE_Composite = "UpcE_Composite";
            public const string VerticalLine = "VerticalLine";
            public const string WB = "WB";
            public const string WL = "WL";
            /// <summary>
            /// The list is in ordinal string order, so X20 to X24 sit after X2 and before X3, and
            /// X70 to X77 sit after X7. New keys go where that order puts them.
            /// </summary>
            public const string X1 = "X1";
            public const string X2 = "X2";
            public const string X20 = "X20";
            public const string X21 = "X21";
            public const string X22 = "X22";
            public const string X23 = "X23";
            public const string X24 = "X24";
            public const string X3 = "X3";
            public const string X7 = "X7";
            public const string X70 = "X70";
            public const string X71 = "X71";
            public const string X72 = "X72";
            public const string X73 = "X73";
            public const string X74 = "X74";
            public const string X75 = "X75";
            public const string X76 = "X76";
            public const string X77 = "X77";
            public const string XB = "XB";
            public const string XL = "XL";
            public const string XM = "XM";
            public const string XS = "XS";
            public const string XU = "XU";
        }

        /// <summary>
        /// ボディコマンド置換表のサブキー。
        /// 値は GetSumbolSubKey / GetPrinterFontSubKey / GetRfidSubKey / GetRfidHFSubKey が返す文字列、
        /// および置換の有効判定（GetCommand）で比べる名前と同じ。
        /// </summary>
        private static class Subkey
        {
            /// <summary>
            /// Each value must equal the string the sub-key methods return, so the single spaces
            /// around each "&amp;" and the letter case are part of the key.
            /// </summary>
            public const string Auto = "Auto";
            /// <summary>
            /// The base mode comes first and the added part follows, as in "Auto &amp; RowFixed" or
            /// "Manual &amp; Version".
            /// </summary>
            public const string AutoRowFixed = "Auto & RowFixed";
            public const string AutoVersion = "Auto & Version";
            public const string Binary = "Binary";
            public const string BinaryVersion = "Binary & Version";
            public const string Bold = "Bold";
            public const string Counter = "Counter";
            public const string Description = "Description";
            public const string Empty = "";
            public const string Free = "Free";
            public const string Guardbar = "Guardbar";
            public const string HEX = "HEX";
            /// <summary>
            /// The name shortens ICT01 to ICT, but the string carries the full ICT01.
            /// </summary>
            public const string HEX_ICT = "HEX & ICT01";
            public const string ICT01 = "ICT01";
            public const string Manual = "Manual";
            public const string ManualVersion = "Manual & Version";
            public const string MaxiMode2or3 = "MaxiMode2or3";
            public const string Newline = "Newline";
            public const string Prop = "Prop";
            public const string Proportional = "Proportional";
            /// <summary>
            /// For the ratio keys the constant name differs from its string. Only the string, with
            /// its colon, is compared.
            /// </summary>
            public const string R1_2 = "1:2";
            public const string R1_3 = "1:3";
            public const string R2_5 = "2:5";
            public const string SQRCipherAuto = "SQRCipherAuto";
            public const string SQRCipherManual = "SQRCipherManual";
            public const string Smoothing = "Smoothing";
            public const string SmoothingBold = "Smoothing & Bold";
            /// <summary>
            /// This value begins in lower case, unlike the others, and has to stay that way to
            /// match.
            /// </summary>
            public const string Standard = "standard";
            public const string TwoColor = "TwoColor";
            /// <summary>
            /// UHF keys join their parts in one fixed order: UHF, then WSB if present, then one of
            /// M730, M750, MonzaR6 or None, then Lock, Access, Kill and Fsw as they apply. For
            /// example, "UHF &amp; WSB &amp; M750 &amp; Lock &amp; Fsw". A string built in any
            /// other order matches none of these. Kill appears here only with None, and Access
            /// never appears with MonzaR6.
            /// </summary>
            public const string UHF_M730 = "UHF & M730";
            public const string UHF_M730_Fsw = "UHF & M730 & Fsw";
            public const string UHF_M730_Lock = "UHF & M730 & Lock";
            public const string UHF_M730_Lock_Access = "UHF & M730 & Lock & Access";
            public const string UHF_M730_Lock_Access_Fsw = "UHF & M730 & Lock & Access & Fsw";
            public const string UHF_M730_Lock_Fsw = "UHF & M730 & Lock & Fsw";
            public const string UHF_M750 = "UHF & M750";
            public const string UHF_M750_Fsw = "UHF & M750 & Fsw";
            public const string UHF_M750_Lock = "UHF & M750 & Lock";
            public const string UHF_M750_Lock_Access = "UHF & M750 & Lock & Access";
            public const string UHF_M750_Lock_Access_Fsw = "UHF & M750 & Lock & Access & Fsw";
            public const string UHF_M750_Lock_Fsw = "UHF & M750 & Lock & Fsw";
            public const string UHF_MonzaR6 = "UHF & MonzaR6";
            public const string UHF_MonzaR6_Fsw = "UHF & MonzaR6 & Fsw";
            public const string UHF_MonzaR6_Lock = "UHF & MonzaR6 & Lock";
            public const string UHF_MonzaR6_Lock_Fsw = "UHF & MonzaR6 & Lock & Fsw";
            public const string UHF_None = "UHF & None";
            public const string UHF_None_Fsw = "UHF & None & Fsw";
            public const string UHF_None_Lock = "UHF & None & Lock";
            public const string UHF_None_Lock_Access = "UHF & None & Lock & Access";
            public const string UHF_None_Lock_Access_Fsw = "UHF & None & Lock & Access & Fsw";
            public const string UHF_None_Lock_Access_Kill = "UHF & None & Lock & Access & Kill";
            public const string UHF_None_Lock_Access_Kill_Fsw = "UHF & None & Lock & Access & Kill & Fsw";
            public const string UHF_None_Lock_Fsw = "UHF & None & Lock & Fsw";
            public const string UHF_None_Lock_Kill = "UHF & None & Lock & Kill";
            public const string UHF_None_Lock_Kill_Fsw = "UHF & None & Lock & Kill & Fsw";
            public const string UHF_WSB_M730 = "UHF & WSB & M730";
            public const string UHF_WSB_M730_Fsw = "UHF & WSB & M730 & Fsw";
            public const string UHF_WSB_M730_Lock = "UHF & WSB & M730 & Lock";
            public const string UHF_WSB_M730_Lock_Access = "UHF & WSB & M730 & Lock & Access";
            public const string UHF_WSB_M730_Lock_Access_Fsw = "UHF & WSB & M730 & Lock & Access & Fsw";
            public const string UHF_WSB_M730_Lock_Fsw = "UHF & WSB & M730 & Lock & Fsw";
            public const string UHF_WSB_M750 = "UHF & WSB & M750";
            public const string UHF_WSB_M750_Fsw = "UHF & WSB & M750 & Fsw";
            public const string UHF_WSB_M750_Lock = "UHF & WSB & M750 & Lock";
            public const string UHF_WSB_M750_Lock_Access = "UHF & WSB & M750 & Lock & Access";
            public const string UHF_WSB_M750_Lock_Access_Fsw = "UHF & WSB & M750 & Lock & Access & Fsw";
            public const string UHF_WSB_M750_Lock_Fsw = "UHF & WSB & M750 & Lock & Fsw";
            public const string UHF_WSB_MonzaR6 = "UHF & WSB & MonzaR6";
            public const string UHF_WSB_MonzaR6_Fsw = "UHF & WSB & MonzaR6 & Fsw";
            public const string UHF_WSB_MonzaR6_Lock = "UHF & WSB & MonzaR6 & Lock";
            public const string UHF_WSB_MonzaR6_Lock_Fsw = "UHF & WSB & MonzaR6 & Lock & Fsw";
            public const string UHF_WSB_None = "UHF & WSB & None";
            public const string UHF_WSB_None_Fsw = "UHF & WSB & None & Fsw";
            public const string UHF_WSB_None_Lock = "UHF & WSB & None & Lock";
            public const string UHF_WSB_None_Lock_Access = "UHF & WSB & None & Lock & Access";
            public const string UHF_WSB_None_Lock_Access_Fsw = "UHF & WSB & None & Lock & Access & Fsw";
            public const string UHF_WSB_None_Lock_Access_Kill = "UHF & WSB & None & Lock & Access & Kill";
            public const string UHF_WSB_None_Lock_Access_Kill_Fsw = "UHF & WSB & None & Lock & Access & Kill & Fsw";
            public const string UHF_WSB_None_Lock_Fsw = "UHF & WSB & None & Lock & Fsw";
            public const string UHF_WSB_None_Lock_Kill = "UHF & WSB & None & Lock & Kill";
            public const string UHF_WSB_None_Lock_Kill_Fsw = "UHF & WSB & None & Lock & Kill & Fsw";
            /// <summary>
            /// Options follow the order Vertical, Smoothing, Bold, as in "Vertical &amp; Smoothing
            /// &amp; Bold". Smoothing and Bold keep that order without Vertical too.
            /// </summary>
            public const string Vertical = "Vertical";
            public const string VerticalBold = "Vertical & Bold";
            public const string VerticalSmoothing = "Vertical & Smoothing";
            public const string VerticalSmoothingBold = "Vertical & Smoothing & Bold";
        }
    }
}
