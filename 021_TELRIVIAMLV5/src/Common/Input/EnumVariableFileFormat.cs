namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// ファイル形式
    /// </summary>
    public enum EnumVariableFileFormat
    {
        /// <summary>
        /// csv
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Csv")]
        Csv = 0,

        /// <summary>
        /// txt
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Txt")]
        Txt = 1,

        /// <summary>
        /// prn
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Prn")]
        Prn = 2,

        /// <summary>
        /// その他
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Other")]
        Other = 3
    }

}
