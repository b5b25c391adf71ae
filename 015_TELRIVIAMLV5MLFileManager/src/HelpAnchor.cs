namespace TELRIVIA.MLV5.MLFileManager
{
    /// <summary>
    /// ヘルプの表示位置(ShowHelp に渡す ID は名前の文字列)
    /// </summary>
    public enum HelpAnchor
    {
        MLFileManager_Windows_Dialog_SyncPendingList,
    }
}
