namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// 日付文字列書式形式種別を表す列挙型
    /// </summary>
    public enum EnumDateTimeFormatType
    {
        /// <summary>
        /// 編集表示用
        /// </summary>
        EditDisplay = 0,

        /// <summary>
        /// 可変データ印刷出力用(可変あり)
        /// </summary>
        VariableInput = 1,

        /// <summary>
        /// 可変データ印刷出力用(可変無し)
        /// </summary>
        VariableNoInput = 2
    }
}
