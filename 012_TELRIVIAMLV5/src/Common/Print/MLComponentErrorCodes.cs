namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// MLコンポーネント連携印刷の結果コード（MLComponentPrintInfo.Result）。
    /// 値は MLComponentErrorConverter.ConvertPrintError がエラーコードから返す値と同じ。
    /// </summary>
    public static class MLComponentErrorCodes
    {
        /// <summary>ヘッダファイルが見つからない（Err03010001）</summary>
        public const int HeadFileNotFoundError = 101;
        /// <summary>テイルファイルが見つからない（Err03020001）</summary>
        public const int TailFileNotFoundError = 102;
    }
}
