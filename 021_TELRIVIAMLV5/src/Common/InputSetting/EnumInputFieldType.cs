namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// Kind of input field: normal input, edit display, or actual print number.
    /// </summary>
    public enum EnumInputFieldType
    {
        /// <summary>
        ///通常
        /// </summary>
        Input = 0,
        /// <summary>
        ///編集表示
        /// </summary>
        EditDisplay = 1,
        /// <summary>
        ///実印刷番号
        /// </summary>
        ActualPrintNumber = 2
    }
}
