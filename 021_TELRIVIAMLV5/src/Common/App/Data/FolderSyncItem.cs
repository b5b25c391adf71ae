namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>同期ボタンの同期対象フォルダー</summary>
    public enum FolderSyncItem
    {
        // 開発データ
        Public,

        // 設計データ
        Design,

        // 共通設定
        Config,

        // 履歴
        Histories
    }
}
