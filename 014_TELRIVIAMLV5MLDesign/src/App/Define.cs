namespace TELRIVIA.MLV5.MLDesign.App
{
    /// <summary>
    /// エクスポートが行われた結果
    /// </summary>
    public enum EnumCanExportResult
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        OK = 0,
        /// <summary>
        /// スキップ
        /// </summary>
        Skip, 
        /// <summary>
        /// キャンセル
        /// </summary>
        Cancel,
        /// <summary>
        /// エラー
        /// </summary>
        Error, 
    }
    /// <summary>
    /// グローバルのコマンドの型
    /// </summary>
    public enum EnumGlobalDispType
    {
        /// <summary>
        /// 変数
        /// </summary>
        Val = 0,
        /// <summary>
        /// 図形
        /// </summary>
        Gph = 1,
    }

    /// <summary>
    /// コマンドパラメータのグローバル指定
    /// </summary>
    public enum EnumCmdParamIsGlobal
    {
        /// <summary>
        /// オン
        /// </summary>
        On = 0,
        /// <summary>
        /// オフ
        /// </summary>
        Off = 1, 
    }

    /// <summary>
    /// コマンドパラメータの種類
    /// </summary>
    public enum EnumCmdParamType
    {
        /// <summary>
        /// 未定義
        /// </summary>
        Unknown = 0, 
        /// <summary>
        /// レイアウト
        /// </summary>
        Layout = 1, 
        /// <summary>
        /// サンプルレイアウト
        /// </summary>
        SampleLayout = 2, 
        /// <summary>
        /// ヘッダテール
        /// </summary>
        HeadTail = 3, 
        /// <summary>
        /// グローバル
        /// </summary>
        Global = 4,
        /// <summary>
        /// グローバル表
        /// </summary>
        GlobalTable = 5, 
        /// <summary>
        /// グローバルチェック表
        /// </summary>
        GlobalCheck = 6, // グローバルチェック表
        /// <summary>
        /// グローバルリスト
        /// </summary>
        GlobalList = 7, // グローバルリスト
        /// <summary>
        /// グローバルチェック追加
        /// </summary>
        GlobalCheckAdd = 8, // グローバルチェック追加
    }
}
