namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 数値の定数
    /// </summary>
    public static class VALUE_NUMERIC
    {
        /// <summary>-1（未設定を表す整数値）</summary>
        public const int MINUS_ONE_INTEGER = -1;
    }
}
