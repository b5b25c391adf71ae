namespace TELRIVIA.MLV5.MLPresetMaintenance.App
{
    /// <summary>
    /// アプリケーションの状態
    /// </summary>
    public enum EnumApplicationStatus
    {
        /// <summary>
        /// 初期値（予期していない動作が発生した場合：分け判定ができなかった場合の初期値）
        /// </summary>
        Default,
        /// <summary>
        /// 印刷実行時
        /// </summary>
        RunningPrint,
        /// <summary>
        /// プレビュー時
        /// </summary>
        RunningPreview,
        /// <summary>
        /// 入力チェック時
        /// </summary>
        InputCheck
    }
}
