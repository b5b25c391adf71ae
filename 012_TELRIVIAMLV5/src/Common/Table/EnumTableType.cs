
namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// 参照テーブル種別ENUM値を保持するEnumクラス
    /// </summary>
    public enum EnumTableType
    {
        /// <summary>
        /// MLLADF.SETMLA_MS-Accessによるデータベースファイル（.mdb）
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableType.ML")]
        ML = 0,
        /// <summary>
        /// コンマ区切りテキストファイル（.txt/.csv）
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableType.Comma")]
        Comma = 1,
        /// <summary>
        /// タブ区切りテキストファイル（.txt）
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableType.Tab")]
        Tab = 2,
        /// <summary>
        /// 互換テーブルファイル（.tbl）
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableType.Compatible")]
        Compatible = 3,
        /// <summary>
        /// ODBC接続
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableType.Odbc")]
        Odbc = 4,
        /// <summary>
        /// Excel接続
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableType.Excel")]
        Excel = 5,

        // Table types the mask-disable converter names; none of the table dialogs offers them.
        CheckDigit128A = 6,
        CheckDigit128B = 7,
        CheckDigit128C = 8,
        CheckDigit128D = 9,
    }
}
