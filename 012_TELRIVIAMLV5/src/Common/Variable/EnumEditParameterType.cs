namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 編集パラメータ種別: which edit steps a variable's type allows. The values are the numbers
    /// the design screens test (0 all steps, 1 none, 2 table conversion only, 3 the steps that
    /// keep binary data as hex text).
    /// </summary>
    public enum EnumEditParameterType
    {
        /// <summary>全ての編集</summary>
        Parameter = 0,
        /// <summary>編集なし</summary>
        None = 1,
        /// <summary>テーブル変換のみ</summary>
        Table = 2,
        /// <summary>バイナリ</summary>
        Binary = 3
    }
}
