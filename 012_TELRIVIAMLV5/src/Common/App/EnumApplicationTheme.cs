namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    ///  アプリケーション テーマ種類
    /// </summary>
    public enum EnumApplicationTheme
    {
        /// <summary>
        /// Seven
        /// </summary>
        Seven,
    }
}
