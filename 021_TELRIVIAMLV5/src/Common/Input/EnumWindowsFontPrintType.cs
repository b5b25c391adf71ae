namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Windowsフォント埋め込みタイプ列挙型
    /// </summary>
    public enum EnumWindowsFontPrintType
    {
        /// <summary>
        /// テキスト埋め込み(W)
        /// </summary>
        [DisplayString(ResourceKey = "EnumWindowsFontPrintType.Text")]
        Text = 0,

        /// <summary>
        /// ビットマップ埋め込み(B)
        /// </summary>
        [DisplayString(ResourceKey = "EnumWindowsFontPrintType.Bitmap")]
        Bitmap = 1
    }
}
