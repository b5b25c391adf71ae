namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>アプリケーションのテーマ</summary>
    public enum EnumApplicationTheme
    {
        /// <summary>Windows 7スタイル</summary>
        Seven
    }
}
