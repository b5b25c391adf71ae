namespace TELRIVIA.MLV5.MLPresetPrint.App
{
    /// <summary>
    /// アプリケーション状態
    /// </summary>
    public enum EnumApplicationStatus
    {
        /// <summary>
        /// 通常・入力可
        /// </summary>
        Default = 0,
        /// <summary>
        /// 印刷実行中
        /// </summary>
        RunningPrint = 1,
        /// <summary>
        /// プレビュー実行中
        /// </summary>
        RunningPreview = 2,
        /// <summary>
        /// 入力内容の精査中
        /// </summary>
        InputCheck = 3,

    }
}
