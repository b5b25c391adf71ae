namespace TELRIVIA.MLV5.MLPrint.App
{
    /// <summary>
    /// アプリケーションの状態を定義する列挙型
    /// </summary>
    public enum EnumApplicationStatus
    {
        /// <summary>
        /// 初期状態
        /// </summary>
        Default = 0,

        /// <summary>
        /// 実行中（印刷）
        /// </summary>
        RunningPrint = 1,

        /// <summary>
        /// 実行中（プレビュー表示）
        /// </summary>
        RunningPreview = 2,

        /// <summary>
        /// 実行中（外部システム連携）
        /// </summary>
        RunningReadInputValue = 3,

        /// <summary>
        /// 実行中（自動切替え）
        /// </summary>
        RunningJudgeLayout = 4,

        /// <summary>
        /// 実行中（同期）
        /// </summary>
        RunningSync = 5,

        /// <summary>
        /// 実行中（入力値チェック）
        /// </summary>
        RunningInputCheck = 6,
    }
}
