namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// 印刷予約ステータス
    /// </summary>
    public enum EnumReserveRecordStatus
    {
        /// <summary>
        /// 新規作成
        /// </summary>
        New = 0,
        /// <summary>
        /// 新規作成：編集された（新規作成した後、保存されていないデータであることを動作中アプリケーションで判定するための値）
        /// </summary>
        NewEditing = 1,
        /// <summary>
        /// 新規作成：編集された、リロード時に編集された状態に戻す必要があると判定するための値
        /// </summary>
        NewEditingModified = 2,
        /// <summary>
        /// 予約登録
        /// </summary>
        Reserved = 3,
        /// <summary>
        /// 予約登録：編集された（予約登録した後、保存されていないデータであることを動作中アプリケーションで判定するための値）
        ///  </summary>
        ReservedModified = 4,
        /// <summary>
        /// 予約登録：編集中にリロードされ、編集さているバックアップ値が存在し、編集中。
        /// </summary>
        ReservedEditingModified = 5,
        /// <summary>
        /// 取込（ファイルから読み込まれ、まだ編集されていない）
        /// </summary>
        Import = 7,
        /// <summary>
        /// 複写（貼り付けられた予約レコード）
        /// </summary>
        Copy = 8,
        /// <summary>
        /// 新規作成の行に貼り付けられた複写
        /// </summary>
        NewAndCopy = 9
    }
}
