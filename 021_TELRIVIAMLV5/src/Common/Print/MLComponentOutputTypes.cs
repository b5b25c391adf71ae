namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 出力対象を示す列挙型
    /// </summary>
    public enum MLComponentOutputTypes
    {
        /// <summary>
        /// レイアウト
        /// </summary>
        Layout = 0,

        /// <summary>
        /// ヘッダ
        /// </summary>
        Head = 1,

        /// <summary>
        /// テール
        /// </summary>
        Tail = 2
    }
}
