namespace TELRIVIA.MLV5.MLWatchLibrary.Incident
{
    /// <summary>事象の重要度</summary>
    public enum EnumIncidentLevel
    {
        /// <summary>情報</summary>
        Information = 0,
        /// <summary>警告</summary>
        Warning = 1,
        /// <summary>エラー</summary>
        Error = 2
    }
}
