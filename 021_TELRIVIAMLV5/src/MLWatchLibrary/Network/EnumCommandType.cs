/*
 * Enumerations for how received commands are recorded, which network function a request names, and
 * what data shape it carries; only EnumCommandType is public.
 */
namespace TELRIVIA.MLV5.MLWatchLibrary.Network
{
    /// <summary>コマンドの記録形式</summary>
    public enum EnumCommandType
    {
        /// <summary>不明な形式</summary>
        Unknown = 0,
        /// <summary>レコード1行ごとにファイルが記録されている(連番記録あり)</summary>
        FileEachRecord = 1,
        /// <summary>印刷を要求したレコード数分のファイルが記録されている</summary>
        FileEachRequested = 2,
        /// <summary>コマンドをbyte[]として受信</summary>
        CommamdBinary = 3,
        /// <summary>コマンドをBase64の文字列として受信</summary>
        CommamdBase64 = 4
    }

    internal enum EnumFunctionType
    {
        /// <summary>
        /// Unknown is set to -1 so the members after it count from zero: Output 0, GetStatus 1,
        /// MakeCommand 2, GetCommand 3.
        /// </summary>
        Unknown = -1,
        Output,
        GetStatus,
        MakeCommand,
        GetCommand
    };

    internal enum EnumDataType
    {
        Unknown = -1,
        CsvRecord = 0,
        /// <summary>
        /// CsvFile takes 1, the value after the explicit CsvRecord = 0.
        /// </summary>
        CsvFile
    };
}
