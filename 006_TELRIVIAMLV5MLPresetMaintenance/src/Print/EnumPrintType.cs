namespace TELRIVIA.MLV5.MLPresetMaintenance.Print
{
    using TELRIVIA.MLV5.Common.Print;

    /// <summary>
    /// 印刷種類
    /// </summary>
    public enum EnumPrintType
    {
        /// <summary>
        /// 試し印刷
        /// </summary>
        PrintTest,
        /// <summary>
        /// ダンプ印刷
        /// </summary>
        PrintDump,
        /// <summary>
        /// プレビュー + 手動印刷
        /// </summary>
        PreviewManual,
        /// <summary>
        /// 変換処理
        /// </summary>
        None
    }
}
