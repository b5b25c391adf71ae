namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// フォント種別列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/FontListSchema")]
    public enum EnumFontTypes
    {
        /// <summary>
        /// Ank
        /// </summary>
        Ank = 0,

        /// <summary>
        /// OCR-A
        /// </summary>
        OcrA = 1,

        /// <summary>
        /// OCR-B
        /// </summary>
        OcrB = 2,

        /// <summary>
        /// 漢字
        /// </summary>
        Kanji = 3,

        /// <summary>
        /// アウトライン
        /// </summary>
        Outline = 4,

        /// <summary>
        /// アウトラインKanji
        /// </summary>
        OutlineKanji = 5,

        /// <summary>
        /// 多言語
        /// </summary>
        Multilingual = 6,

        /// <summary>
        /// スケーラブル
        /// </summary>
        Scalable = 7
    }
}
