namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 通知設定の通知対象
    /// </summary>
    public enum EnumNotifyingTargetType
    {
        /// <summary>
        /// 入力値
        /// </summary>
        InputValue = 0,

        /// <summary>
        /// 編集表示後の値
        /// </summary>
        EditDisplay = 1
    }
}
