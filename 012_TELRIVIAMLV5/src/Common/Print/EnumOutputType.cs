namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 出力先種別 ENUM値を保持するEnumクラス
    /// </summary>
    public enum EnumOutputType
    {
        /// <summary>プリンタ</summary>
        Printer = 0,
        /// <summary>コマンドファイル</summary>
        CommandFile = 1,
        /// <summary>SAPI_TF</summary>
        SAPITF = 2,
        /// <summary>Xpsプリンター</summary>
        XpsPrinter = 3,
        /// <summary>Xpsファイル</summary>
        XpsFile = 4,
        /// <summary>クラウドプリンター</summary>
        CloudPrinter = 5
    }
}
