namespace TELRIVIA.MLV5.Common.Windows
{
    /// <summary>
    /// キー定義の入力内容
    /// </summary>
    public enum EnumKeyOperation
    {
        /// <summary>
        /// Every action has an explicit number, and the numbers do not follow the order of any
        /// menu. Add a new action with the next unused number, currently 38, rather than
        /// renumbering, so existing values keep their meaning. None = 0 is the default value of an
        /// uninitialized field. It therefore reads as "no operation assigned" and should stay zero.
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.None")]
        None = 0,

        /// <summary>
        /// 説明書
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Help")]
        Help = 1,

        /// <summary>
        /// 新規作成
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Open")]
        Open = 2,

        /// <summary>
        /// 次を検索
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.SearchNext")]
        SearchNext = 3,

        /// <summary>
        /// 印刷を開始
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PrintStart")]
        PrintStart = 4,

        /// <summary>
        /// プレビュー
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Preview")]
        Preview = 5,

        /// <summary>
        /// データ読込
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.DataRead")]
        DataRead = 6,

        /// <summary>
        /// ファイル読込
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.FileRead")]
        FileRead = 7,

        /// <summary>
        /// リスト入力
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.ListInput")]
        ListInput = 8,

        /// <summary>
        /// 次のページ
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.NextPage")]
        NextPage = 9,

        /// <summary>
        /// シーケンス設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.SequenceSetting")]
        SequenceSetting = 10,

        /// <summary>
        /// 事前運用設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.OperationSetting")]
        OperationSetting = 11,

        /// <summary>
        /// アプリ終了
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.ApplicationEnd")]
        ApplicationEnd = 12,

        /// <summary>
        /// 前を検索
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.SearchPrev")]
        SearchPrev = 13,

        /// <summary>
        /// プリンタ選択
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.SelectPrinter")]
        SelectPrinter = 14,

        /// <summary>
        /// イメージファイル印刷
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.ImagePrint")]
        ImagePrint = 15,

        /// <summary>
        /// 表示データ保存
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.DataSave")]
        DataSave = 16,

        /// <summary>
        /// 編集ファイル保存
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.FileSave")]
        FileSave = 17,

        /// <summary>
        /// 前のページ
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PreviousPage")]
        PreviousPage = 18,

        /// <summary>
        /// 印刷条件設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PrintSetting")]
        PrintSetting = 19,

        /// <summary>
        /// 印刷テスト
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PrintTest")]
        PrintTest = 20,

        /// <summary>
        /// ダンプ印刷
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PrintDump")]
        PrintDump = 21,

        /// <summary>
        /// プリセットデータの保存
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.CommitPresetData")]
        CommitPresetData = 22,
        
        /// <summary>
        /// プリセットデータの呼出し
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.CallPresetData")]
        CallPresetData = 23,

        /// <summary>
        /// 表示の切替
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.ChangeViewType")]
        ChangeViewType = 24,

        /// <summary>
        /// プリセットデータの削除
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.DeletePresetData")]
        DeletePresetData = 25,

        /// <summary>
        /// 予約印刷物呼出し
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PrintCall")]
        PrintCall = 26,

        /// <summary>
        /// 印刷物予約
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PrintReservation")]
        PrintReservation = 27,

        /// <summary>
        /// 確定
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.CommitReservation")]
        CommitReservation = 28,

        /// <summary>
        /// 印刷設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.SortOperationSetting")]
        SortOperationSetting = 29,

        /// <summary>
        /// コピー
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Copy")]
        Copy = 30,

        /// <summary>
        /// 切り取り
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Cut")]
        Cut = 31,

        /// <summary>
        /// 削除
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Delete")]
        Delete = 32,

        /// <summary>
        /// 貼り付け
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Paste")]
        Paste = 33,

        /// <summary>
        /// 行の編集
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.Edit")]
        Edit = 34,

        /// <summary>
        /// 行の削除
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.DeleteLine")]
        DeleteLine = 35,

        /// <summary>
        /// 行の挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.InsertLine")]
        InsertLine = 36,

        /// <summary>
        /// 行の貼り付け
        /// </summary>
        [DisplayString(ResourceKey = "EnumKeyOperation.PasteLine")]
        PasteLine = 37
    }
}
