using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// 文字フォント種別定義
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/FontListSchema")]
    public enum EnumFontTypes
    {
        /// <summary>
        /// ANKビットマップ文字
        /// </summary>
        Ank,
        /// <summary>
        /// OCR-A文字
        /// </summary>
        OcrA,
        /// <summary>
        /// OCR-B文字
        /// </summary>
        OcrB,
        /// <summary>
        /// 漢字ビットマップ文字
        /// </summary>
        Kanji,
        /// <summary>
        /// ストローク文字
        /// </summary>
        Outline,
        /// <summary>
        /// 漢字ストローク文字
        /// </summary>
        OutlineKanji,
        /// <summary>
        /// 多言語文字
        /// </summary>
        Multilingual,
        /// <summary>
        /// 拡大縮小文字
        /// </summary>
        Scalable,
    }
}
