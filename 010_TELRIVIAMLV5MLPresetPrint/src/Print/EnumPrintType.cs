namespace TELRIVIA.MLV5.MLPresetPrint.Print
{
    /// <summary>
    /// 印刷処理のタイプ
    /// </summary>
    public enum EnumPrintType
    {
        /// <summary>
        /// 呼出印刷
        /// </summary>
        PrintCall = 0,
        /// <summary>
        /// 予約印刷
        /// </summary>
        PrintReservation = 1,
        /// <summary>
        /// 呼出・予約印刷結果一覧プレビュー
        /// </summary>
        PreviewList = 2,
        /// <summary>
        /// 呼出・予約印刷結果個別プレビュー
        /// </summary>
        PreviewPage = 3,
        /// <summary>
        /// 印刷無し
        /// </summary>
        None = 4
    }
}
