namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// プリセットデータとして読み込んだ値が入力データとして利用する予定か否か
    /// </summary>
    public enum  EnumPresetRecordStatus
    {
        /// <summary>利用予定：新規</summary>
        New,
        /// <summary>利用予定：新規編集中</summary>
        NewEditing,
        /// <summary>利用予定：新規編集終了</summary>
        Entry,
        /// <summary>利用予定：新規編集終了、編集中</summary>
        EntryEditing,
        /// <summary>削除予定（保存時に取り除く）</summary>
        Delete,

        // Other names the callers use for the same states.
        Updated = Entry,
    }
}
