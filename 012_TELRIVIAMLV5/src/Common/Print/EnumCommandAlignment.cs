namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// コマンド引数の位置指定
    /// </summary>
    public enum EnumCommandAlignment
    {
        /// <summary>コマンドの左側</summary>
        Left = 0,
        /// <summary>コマンドの右側</summary>
        Right = 1,
    }
}
