namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// オブジェクト取得条件
    /// </summary>
    public enum EnumGetObjectCondition
    {
        /// <summary>
        /// 全型式オブジェクト
        /// </summary>
        All = 0,

        /// <summary>
        /// 入力欄型式のみ
        /// </summary>
        Input = 1,

        /// <summary>
        /// 入力欄またはボタン型式
        /// </summary>
        InputOrButton = 2,

        /// <summary>
        /// 入力欄以外の型式
        /// </summary>
        ExceptForInput = 3,

        /// <summary>
        /// ヘッダのオブジェクトを取得
        /// </summary>
        Head = 4,

        /// <summary>
        /// 行のオブジェクトを取得
        /// </summary>
        Row = 5,

        /// <summary>
        /// ヘッダ入力欄オブジェクト
        /// </summary>
        InputHead = 6,

        /// <summary>
        /// 行入力欄オブジェクト
        /// </summary>
        InputRow = 7
    }
}
