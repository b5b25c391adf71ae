namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 作業列挙型
    /// </summary>
    public enum EnumOperation
    {
        /// <summary>
        /// 印刷ライブラリのオープン
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.Open")]
        Open = 0,

        /// <summary>
        /// 印刷実行
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.Print")]
        Print = 1,

        /// <summary>
        /// 印刷取消し
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.PrintCancel")]
        PrintCancel = 2,

        /// <summary>
        /// プリンタの選択
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.SelectPrinter")]
        SelectPrinter = 3,

        /// <summary>
        /// 印刷ライブラリのプレビュー表示
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.Preview")]
        Preview = 4,

        /// <summary>
        /// データ読込
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.DataRead")]
        DataRead = 5,
        
        /// <summary>
        /// ファイル読込
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.FileRead")]
        FileRead = 6,

        /// <summary>
        /// 次頁入力
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.NextPage")]
        NextPage = 7,

        /// <summary>
        /// 前頁入力
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.PreviousPage")]
        PreviousPage = 8,

        /// <summary>
        /// 印刷データ一覧入力
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.ListInput")]
        ListInput = 9,

        /// <summary>
        /// 印刷順設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.SequenceSetting")]
        SequenceSetting = 10,

        /// <summary>
        /// 作業設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.OperationSetting")]
        OperationSetting = 11,

        /// <summary>
        /// プリンタ設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.PrintSetting")]
        PrintSetting = 12,

        /// <summary>
        /// 日付設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.DateTimeSetting")]
        DateTimeSetting = 13,

        /// <summary>
        /// 終了
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.ApplicationEnd")]
        ApplicationEnd = 14,

        /// <summary>
        /// 画像印刷
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.ImagePrint")]
        ImagePrint = 15,

        /// <summary>
        /// DB更新
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.DataSave")]
        DataSave = 16,

        /// <summary>
        /// ファイル更新
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.FileSave")]
        FileSave = 17,

        /// <summary>
        /// ODBC読込
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.OdbcRead")]
        OdbcRead = 18,

        /// <summary>
        /// Excel読込
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.ExcelRead")]
        ExcelRead = 19,

        /// <summary>  
        /// ファイル出力設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.FileSetting")]
        FileSetting = 20,

        /// <summary>
        /// ODBC出力設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.OdbcSetting")]
        OdbcSetting = 21,

        /// <summary>
        /// Excel出力設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.ExcelSetting")]
        ExcelSetting = 22,

        /// <summary>
        /// 計測システムからの連携
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.ApplicationRun")]
        ApplicationRun = 23,

        /// <summary>
        /// レイアウト判定実行
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.JudgeLayout")]
        JudgeLayout = 24,

        /// <summary>
        /// 入力データクリア
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.DataClear")]
        DataClear = 25
    }
}
