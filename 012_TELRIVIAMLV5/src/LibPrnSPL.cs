namespace TELRIVIA.MLV5
{
    /// <summary>
    /// プリンタコマンド（SBPL）の共通定義。
    /// </summary>
    public static class LibPrnSPL
    {
        /// <summary>
        /// 制御コード。
        /// 置換表はESCを '^' で書くので、組み立て時にこの文字に置き換える。
        /// </summary>
        public static class Keys
        {
            /// <summary>ESC (0x1B)</summary>
            public const char ESC = '\u001B';
        }
    }
}
