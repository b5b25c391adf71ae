using System;

namespace TELRIVIA.MLV5.MLDesign.File
{
    #region Enum

    /// <summary>
    /// Designから指示を受けて、どう作成するかを定義します。
    /// </summary>
    public enum EnumStartMLDesignType
    {
        /// <summary>
        /// Only the first value is numbered; the rest follow in order, so inserting a member shifts
        /// every value after it.
        /// </summary>
        CreateLayout = 0, // レイアウト新規作成
        CreateLayoutFromSample, // サンプルレイアウト新規作成
        CreateHeadTail, // ヘッダーテール新規作成
        CreateGlobal,// グローバル新規作成
        CreateGlobalTable, // グローバル表新規作成
        CreateGlobalCheckTable, // グローバルチェック表新規作成
        Open, // ネストによるファイル起動
        CreateGraphic,//図形新規作成
        ListVariable,//変数一覧表
        ListGraphic,//図形一覧表
    }

    /// <summary>
    /// ヘッダーテール作成時の条件を表します。
    /// </summary>
    public enum EnumCreateHeadTailCondition
    {
        Layout = 0,
        Default = 1,
    }


    /// <summary>
    /// グローバルウィンドウタイプ
    /// </summary>
    public enum EnumGlobalWindowType
    {
        /// <summary>
        /// 変数グローバル
        /// </summary>
        Variable = 0,
        /// <summary>
        /// 図形グローバル
        /// </summary>
        Graphic = 1,
    }
    #endregion
}
