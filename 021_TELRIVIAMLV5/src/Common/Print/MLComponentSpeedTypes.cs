namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印字速度の指定元を示す列挙型
    /// </summary>
    public enum MLComponentSpeedTypes
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        None = 0,

        /// <summary>
        /// レイアウトの設定
        /// </summary>
        Layout = 1,

        /// <summary>
        /// コンポーネントの設定
        /// </summary>
        Component = 2
    }
}
