namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// フォームオーバーレイの使用方法を示す列挙型
    /// </summary>
    public enum MLComponentFormoverlayTypes
    {
        /// <summary>
        /// 使用しない
        /// </summary>
        None = 0,

        /// <summary>
        /// 登録
        /// </summary>
        Save = 1,

        /// <summary>
        /// 読込
        /// </summary>
        Load = 2,

        /// <summary>
        /// 自動
        /// </summary>
        Auto = 3
    }
}
