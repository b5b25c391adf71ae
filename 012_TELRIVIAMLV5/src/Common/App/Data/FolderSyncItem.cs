namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// フォルダ同期アイテム種類
    /// </summary>
    public enum FolderSyncItem
    {
        /// <summary>公開ファイル</summary>
        Public = 0,
        /// <summary>編集レイアウト、グローバル、プリセット</summary>
        Design = 1,
        /// <summary>ソフトウェア設定、パッケージ登録、Spoolerファイル</summary>
        Config = 2,
        /// <summary>編集履歴</summary>
        Histories = 3,
        /// <summary>ユーザーフォルダ（保守・設定の SetDisabledOnTargetFolderSync が無効にする項目）</summary>
        User = 4,
        /// <summary>共通フォルダ（同上）</summary>
        Common = 5,
    }
}
