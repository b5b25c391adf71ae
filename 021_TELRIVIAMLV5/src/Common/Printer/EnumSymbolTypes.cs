using TELRIVIA.MLV5.Common.Utility;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// バーコード種別を表す列挙体です。
    /// </summary>
    [System.Xml.Serialization.XmlType(Namespace = "http://www.labelmaker.example/MLV5/CommonSchema")]
    public enum EnumSymbolTypes
    {
        /// <summary>
        /// 未定義値
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// JAN13(EAN13)
        /// </summary>
        JanEan13 = 1,

        /// <summary>
        /// JAN8(EAN8)
        /// </summary>
        JanEan8 = 2,

        /// <summary>
        /// NW7(CODABAR)
        /// </summary>
        Codabar = 3,

        /// <summary>
        /// CODE39
        /// </summary>
        Code39 = 4,

        /// <summary>
        /// ITF
        /// </summary>
        Itf = 5,

        /// <summary>
        /// Industrial 2 of 5
        /// </summary>
        Industrial2of5 = 6,

        /// <summary>
        /// Matrix 2 of 5
        /// </summary>
        Matrix2of5 = 7,

        /// <summary>
        /// Short Codabar
        /// </summary>
        ShortCodabar = 8,

        /// <summary>
        /// SATOC Codabar
        /// </summary>
        SatocCodabar = 9,

        /// <summary>
        /// CODE93
        /// </summary>
        Code93 = 10,

        /// <summary>
        /// Code128
        /// </summary>
        Code128 = 11,

        /// <summary>
        /// UPC-E
        /// </summary>
        UpcE = 12,

        /// <summary>
        /// UPC+アドオン
        /// </summary>
        UpcAddon = 13,

        /// <summary>
        /// GS1-128
        /// </summary>
        StdCartonId_Gs1_128 = 14,

        /// <summary>
        /// UPC-A
        /// </summary>
        UpcA_Printer = 15,

        /// <summary>
        /// カスタマバーコード
        /// </summary>
        CustomerBarcode = 16,

        /// <summary>
        /// UPC-A
        /// </summary>
        UpcA = 17,

        /// <summary>
        /// GS1-128
        /// </summary>
        Gs1_128 = 18,

        /// <summary>
        /// GS1 DataBar Omnidirectional
        /// </summary>
        Gs1DataBar_Omnidirectional = 19,

        /// <summary>
        /// GS1 DataBar Truncated
        /// </summary>
        Gs1DataBar_Truncated = 20,

        /// <summary>
        /// GS1 DataBar Stacked
        /// </summary>
        Gs1DataBar_Stacked = 21,

        /// <summary>
        /// GS1 DataBar Stacked Omnidirectional
        /// </summary>
        Gs1DataBar_StackedOmnidirectional = 22,

        /// <summary>
        /// GS1 DataBar Limited
        /// </summary>
        Gs1DataBar_Limited = 23,

        /// <summary>
        /// GS1 DataBar Expanded
        /// </summary>
        Gs1DataBar_Expanded = 24,

        /// <summary>
        /// GS1 DataBar Expanded Stacked
        /// </summary>
        Gs1DataBar_ExpandedStacked = 25,

        /// <summary>
        /// Composite GS1 DataBar Omnidirectional
        /// </summary>
        Gs1DataBar_OmnidirectionalComposite = 26,

        /// <summary>
        /// Composite GS1 DataBar Truncated
        /// </summary>
        Gs1DataBar_TruncatedComposite = 27,

        /// <summary>
        /// Composite GS1 DataBar Stacked
        /// </summary>
        Gs1DataBar_StackedComposite = 28,

        /// <summary>
        /// Composite GS1 DataBar Stacked Omnidirectional
        /// </summary>
        Gs1DataBar_StackedOmnidirectionalComposite = 29,

        /// <summary>
        /// Composite GS1 DataBar Limited
        /// </summary>
        Gs1DataBar_LimitedComposite = 30,

        /// <summary>
        /// Composite GS1 DataBar Expanded
        /// </summary>
        Gs1DataBar_ExpandedComposite = 31,

        /// <summary>
        /// Composite GS1 DataBar Expanded Stacked
        /// </summary>
        Gs1DataBar_ExpandedStackedComposite = 32,

        /// <summary>
        /// Composite UPC-A
        /// </summary>
        UpcA_Composite = 33,

        /// <summary>
        /// Composite UPC-E
        /// </summary>
        UpcE_Composite = 34,

        /// <summary>
        /// Composite EAN13
        /// </summary>
        Ean13_Composite = 35,

        /// <summary>
        /// Composite EAN8
        /// </summary>
        Ean8_Composite = 36,

        /// <summary>
        /// Composite GS1 128
        /// </summary>
        Gs1_128_CompositeCCAB = 37,

        /// <summary>
        /// Composite GS1 128
        /// </summary>
        Gs1_128_CompositeCCC = 38,

        /// <summary>
        /// PDF417
        /// </summary>
        Pdf417 = 39,

        /// <summary>
        /// Micro PDF417
        /// </summary>
        MicroPdf = 40,

        /// <summary>
        /// Data Matrix
        /// </summary>
        DataMatrix = 41,

        /// <summary>
        /// GS1 Data Matrix
        /// </summary>
        Gs1_DataMatrix = 42,

        /// <summary>
        /// QR Model1
        /// </summary>
        QrCode_Model1 = 43,

        /// <summary>
        /// QR Model2
        /// </summary>
        QrCode_Model2 = 44,

        /// <summary>
        /// GS1 QR
        /// </summary>
        Gs1_QrCode = 45,

        /// <summary>
        /// No.変換機能付QR
        /// </summary>
        SecurityQr = 46,

        /// <summary>
        /// Micro QR
        /// </summary>
        MicroQr = 47,

        /// <summary>
        /// MaxiCode
        /// </summary>
        MaxiCode = 48,

        /// <summary>
        /// Rmqr
        /// </summary>
        RmQr = 49
    }
}
