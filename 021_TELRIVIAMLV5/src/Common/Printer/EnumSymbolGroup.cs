namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// SymbolGroup列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/SymbolListSchema")]
    public enum EnumSymbolGroup
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// バーコード
        /// </summary>
        Barcode = 0,

        /// <summary>
        /// 2次元バーコード
        /// </summary>
        Dimension = 1,


        /// <summary>
        /// 角丸矩形罫線
        /// </summary>
        //MLV5時はこの値を使わず図形名で罫線を判断していたが、
        //MLV3はこの値を使って罫線を判断しているので追加した。
        //シンボル一覧の仕様が変わらなければこの値を使うべき。
        Composition = 2

    }
}
