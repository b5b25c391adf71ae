namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 画面に表示するファイル名と保存するファイル名の変換（開いているファイルの設定に従う）。
    /// </summary>
    internal static class DisplayFilePath
    {
        /// <summary>保存形式のファイル名を表示形式にする</summary>
        public static string ToDisplay(string sStored)
        {
            // With no open file, the path passes through unchanged in both directions.
            return Manager.File == null ? sStored : Manager.File.GetDisplayFilePath(sStored);
        }

        /// <summary>表示形式のファイル名を保存形式にする</summary>
        public static string ToStored(string sDisplay)
        {
            return Manager.File == null ? sDisplay : Manager.File.GetLoadSaveFilePath(sDisplay);
        }
    }
}
