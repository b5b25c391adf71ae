using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// シンボル種別の列挙
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/SymbolListSchema")]
    public enum EnumSymbolGroup {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// バーコード
        /// </summary>
        Barcode = 0,
        /// <summary>
        /// 二次元
        /// </summary>
        Dimension = 1,
        /// <summary>
        /// 複合
        /// </summary>
        Composition = 2, 
    }

    /// <summary>
    /// シンボル種類の列挙
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/CommonSchema")]
    public enum EnumSymbolTypes {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// JAN／EAN-13[1バーコード]
        /// </summary>
        JanEan13 = 1,
        /// <summary>
        /// JAN／EAN-8[1バーコード]
        /// </summary>
        JanEan8 = 2,
        /// <summary>
        /// コーダバー[1バーコード]
        /// </summary>
        Codabar = 3,
        /// <summary>
        /// Code39[1バーコード]
        /// </summary>
        Code39 = 4,
        /// <summary>
        /// ITF(Interleaved)[1バーコード]
        /// </summary>
        Itf = 5,
        /// <summary>
        /// Industrial/NEC2of5[1バーコード]
        /// </summary>
        Industrial2of5 = 6,
        /// <summary>
        /// Matrix2of5レター[1バーコード]
        /// </summary>
        Matrix2of5 = 7,
        /// <summary>
        /// ShortCodabar(OLDME2)[1バーコード]
        /// </summary>
        ShortCodabar = 8,
        /// <summary>
        /// Satoc codabar [1バーコード]
        /// </summary>
        SatocCodabar = 9,
        /// <summary>
        /// Code 93 [1バーコード]
        /// </summary>
        Code93 = 10,
        /// <summary>
        /// Code 128 [1バーコード]
        /// </summary>
        Code128 = 11,
        /// <summary>
        /// UPC-E [1バーコード]
        /// </summary>
        UpcE = 12,
        /// <summary>
        /// UPC補助コード [1バーコード]
        /// </summary>
        UpcAddon = 13,
        /// <summary>
        /// 標準梱包IDシンボル(GS1-128使用) [1バーコード]
        /// </summary>
        StdCartonId_Gs1_128 = 14,
        /// <summary>
        /// UPC-A(印字なし) [1バーコード]
        /// </summary>
        UpcA_Printer = 15,
        /// <summary>
        /// カスタマバーコード [1バーコード]
        /// </summary>
        CustomerBarcode = 16,
        /// <summary>
        /// UPC－A [1バーコード]
        /// </summary>
        UpcA = 17,
        /// <summary>
        /// GS1-128 [1バーコード]
        /// </summary>
        Gs1_128 = 18,
        /// <summary>
        /// GS1 Databar め全方向 [1バーコード]
        /// </summary>
        Gs1DataBar_Omnidirectional = 19,
        /// <summary>
        /// GS1 Databax い切断型 [1バーコード]
        /// </summary>
        Gs1DataBar_Truncated = 20,
        /// <summary>
        /// GS1 Databar 積積型 [1バーコード]
        /// </summary>
        Gs1DataBar_Stacked = 21,
        /// <summary>
        /// GS1 Databar め触方向積層型 [1バーコード]
        /// </summary>
        Gs1DataBar_StackedOmnidirectional =22,
        /// <summary>
        /// GS1 Databar | 限定型 [1バーコード]
        /// </summary>
        Gs1DataBar_Limited =23,
        /// <summary>
        /// GS1 Databar Expanded [1バーコード]
        /// </summary>
        Gs1DataBar_Expanded = 24,
        /// <summary>
        /// GS1 Databar 拡張型積層 [1バーコード]
        /// </summary>
        Gs1DataBar_ExpandedStacked = 25,
        /// <summary>
        /// GS1 Databarレ年合形式（めO方向形式） [1バーコード]
        /// </summary>
        Gs1DataBar_OmnidirectionalComposite = 26,
        /// <summary>
        /// GS1 Databarレ年合形式（切断型） [1バーコード]
        /// </summary>
        Gs1DataBar_TruncatedComposite = 27,
        /// <summary>
        /// GS1 Databarレ年合形式（積積型） [1バーコード]
        /// </summary>
        Gs1DataBar_StackedComposite = 28,
        /// <summary>
        /// GS1 Databarレ年合形式（Omnidirectional移層型） [1バーコード]
        /// </summary>
        Gs1DataBar_StackedOmnidirectionalComposite = 29,
        /// <summary>
        /// GS1 Databarレ年合形式（####型） [1バーコード]
        /// </summary>
        Gs1DataBar_LimitedComposite = 30,
        /// <summary>
        /// GS1 Databarレ年合形式（拡張形） [1バーコード]
        /// </summary>
        Gs1DataBar_ExpandedComposite = 31,
        /// <summary>
        /// GS1 Databarレ年合形式（拡張形移層型） [1バーコード]
        /// </summary>
        Gs1DataBar_ExpandedStackedComposite = 32,
        /// <summary>
        /// UPC-Aレ年合形式 [1バーコード]
        /// </summary>
        UpcA_Composite = 33,
        /// <summary>
        /// UPC-Eレ年合形式 [1バーコード]
        /// </summary>
        UpcE_Composite = 34,
        /// <summary>
        /// EAN-13レ年合形式 [1バーコード]
        /// </summary>
        Ean13_Composite = 35,
        /// <summary>
        /// EAN-8レ年合形式 [1バーコード]
        /// </summary>
        Ean8_Composite = 36,
        /// <summary>
        /// GS1-128レ年合形式（CC-A/B形式 [1バーコード]
        /// </summary>
        Gs1_128_CompositeCCAB = 37,
        /// <summary>
        /// GS1-128レ年合形式（CC-C形式） [1バーコード]
        /// </summary>
        Gs1_128_CompositeCCC =38,
        /// <summary>
        /// PDF417       [2二次元]
        /// </summary>
        Pdf417 = 39,
        /// <summary>
        /// マイクロPDF  [2二次元]
        /// </summary>
        MicroPdf = 40,
        /// <summary>
        /// データマトリックス [2二次元]
        /// </summary>
        DataMatrix = 41,
        /// <summary>
        /// GS1レ手森ータマトリックス [2二次元]
        /// </summary>
        Gs1_DataMatrix = 42,
        /// <summary>
        /// QRコード[モデル 1] [2二次元]
        /// </summary>
        QrCode_Model1 = 43,
        /// <summary>
        /// QRコード[モデル 2] [2二次元]
        /// </summary>
        QrCode_Model2 = 44,
        /// <summary>
        /// GS1 QRコード [2二次元]
        /// </summary>
        Gs1_QrCode = 45,
        /// <summary>
        /// セキュリティQR [2二次元]
        /// </summary>
        SecurityQr = 46,
        /// <summary>
        /// マイクロQR      [2二次元]
        /// </summary>
        MicroQr = 47,
        /// <summary>
        /// Maxcode二次元   [2二次元]
        /// </summary>
        MaxiCode = 48,
        /// <summary>
        /// rMQRコード      [2二次元]
        /// </summary>
        RmQr = 49,
        // Named by MLDesign (014); no symbol type here has their meaning (two 2D-capped
        // "composite" names and DotStatement in the barcode panel, the printer-query
        // barcode, HinsiNo), so the branches that name them stay unreachable.
        Gs1CompDecBox,
        GsaiCompDecBox,
        DotStatement,
        Printer_Query_Barcode,
        HinsiNo,
    }
}
