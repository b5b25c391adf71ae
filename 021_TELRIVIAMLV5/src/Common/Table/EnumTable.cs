using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Utility;
using System;

namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>入力項目の種別</summary>
    public enum EnumInputType
    {
        /// <summary> 数値 </summary>
        [DisplayString(ResourceKey = "EnumInputType.Numeric")]
        Numeric = 0,
        /// <summary> 文字列 </summary>
        [DisplayString(ResourceKey = "EnumInputType.Char")]
        Char = 1
    }

    /// <summary> 検索結果 </summary>
    public enum EnumSearchResult
    {
        /// <summary> 一致 </summary>
        Match = 0,
        /// <summary> 不一致 </summary>
        Unmatch = 1,
        /// <summary> ODBCエラー </summary>
        ErrorODBC = 2,
        /// <summary> Excelエラー </summary>
        ErrorExcel = 3,
        /// <summary> 該当表なし </summary>
        NotExistTable = 4,
        /// <summary> エラー </summary>
        Error = 5
    }

    /// <summary> データベースのデータ種別 </summary>
    public enum EnumSqlDataType
    {
        /// <summary> 文字列 </summary>
        [DisplayString(ResourceKey = "EnumSqlDataType.String")]
        String = 0,
        /// <summary> 数値 </summary>
        [DisplayString(ResourceKey = "EnumSqlDataType.Numeric")]
        Numeric = 1,
        /// <summary> 日時 </summary>
        [DisplayString(ResourceKey = "EnumSqlDataType.DateTime")]
        DateTime = 2,
        /// <summary> その他 </summary>
        [DisplayString(ResourceKey = "EnumSqlDataType.Other")]
        Other = 3
    }

    /// <summary>変換表のセル位置</summary>
    public enum EnumTableCell
    {
        /// <summary>A列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.A")]
        A = 0,
        /// <summary>B列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.B")]
        B = 1,
        /// <summary>C列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.C")]
        C = 2,
        /// <summary>D列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.D")]
        D = 3,
        /// <summary>E列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.E")]
        E = 4,
        /// <summary>F列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.F")]
        F = 5,
        /// <summary>G列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.G")]
        G = 6,
        /// <summary>H列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.H")]
        H = 7,
        /// <summary>I列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.I")]
        I = 8,
        /// <summary>J列</summary>
        [DisplayString(ResourceKey = "EnumTableCell.J")]
        J = 9,
    }

    /// <summary>表の条件式</summary>
    public enum EnumTableCondition
    {
        /// <summary>等しい</summary>
        [DisplayString(ResourceKey = "EnumTableCondition.Equal")]
        Equal = 0,
        /// <summary>等しくない</summary>
        [DisplayString(ResourceKey = "EnumTableCondition.NotEqual")]
        NotEqual = 1
    }

    /// <summary>変換データのカラム</summary>
    public enum EnumTableDataColumn
    {
        /// <summary>変換値</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ConversionValue")]
        ConversionValue = 0,
        /// <summary>変換範囲</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ConversionRange")]
        ConversionRange = 1,
        /// <summary>条件式</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.Condition")]
        Condition = 2,
        /// <summary>項目A</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueA")]
        ValueA = 3,
        /// <summary>項目B</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueB")]
        ValueB = 4,
        /// <summary>項目C</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueC")]
        ValueC = 5,
        /// <summary>項目D</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueD")]
        ValueD = 6,
        /// <summary>項目E</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueE")]
        ValueE = 7,
        /// <summary>項目F</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueF")]
        ValueF = 8,
        /// <summary>項目G</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueG")]
        ValueG = 9,
        /// <summary>項目H</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueH")]
        ValueH = 10,
        /// <summary>項目I</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueI")]
        ValueI = 11,
        /// <summary>項目J</summary>
        [DisplayString(ResourceKey = "EnumTableDataColumn.ValueJ")]
        ValueJ = 12
    }

    /// <summary> 表の項目の種類</summary>
    public enum EnumTableFieldNumber
    {
        /// <summary>変換値</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ConversionValue")]
        ConversionValue = 0,
        /// <summary>変換範囲</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ConversionRange")]
        ConversionRange = 1,
        /// <summary>項目A</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueA")]
        ValueA = 2,
        /// <summary>項目B</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueB")]
        ValueB = 3,
        /// <summary>項目C</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueC")]
        ValueC = 4,
        /// <summary>項目D</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueD")]
        ValueD = 5,
        /// <summary>項目E</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueE")]
        ValueE = 6,
        /// <summary>項目F</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueF")]
        ValueF = 7,
        /// <summary>項目G</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueG")]
        ValueG = 8,
        /// <summary>項目H</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueH")]
        ValueH = 9,
        /// <summary>項目I</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueI")]
        ValueI = 10,
        /// <summary>項目J</summary>
        [DisplayString(ResourceKey = "EnumTableFieldNumber.ValueJ")]
        ValueJ = 11
    }

    /// <summary>変換表リストのソートキー</summary>
    public enum EnumTableListSortKey
    {
        /// <summary>変換表名</summary>
        Name = 0,
        /// <summary>入力項目</summary>
        InputType = 1,
        /// <summary>変換表種類</summary>
        Type = 2,
        /// <summary>変換表データ行数</summary>
        DataRows = 3
    }

    /// <summary>変換表参照先</summary>
    public enum EnumTableReference
    {
        /// <summary>変換表ファイルから変換表が追加される</summary>
        [DisplayString(ResourceKey = "EnumTableReference.Local")]
        Local = 0,
        /// <summary>設定ファイルから直接指定された変換表が追加される</summary>
        [DisplayString(ResourceKey = "EnumTableReference.Global")]
        Global = 1
    }

    /// <summary>変換表の種別</summary>
    public enum EnumTableType
    {
        /// <summary>ML</summary>
        [DisplayString(ResourceKey = "EnumTableType.ML")]
        ML = 0,
        /// <summary>CSV</summary>
        [DisplayString(ResourceKey = "EnumTableType.Comma")]
        Comma = 1,
        /// <summary>TSV</summary>
        [DisplayString(ResourceKey = "EnumTableType.Tab")]
        Tab = 2,
        /// <summary>互換性</summary>
        [DisplayString(ResourceKey = "EnumTableType.Compatible")]
        Compatible = 3,
        /// <summary>ODBC</summary>
        [DisplayString(ResourceKey = "EnumTableType.Odbc")]
        Odbc = 4,
        /// <summary>Excel</summary>
        [DisplayString(ResourceKey = "EnumTableType.Excel")]
        Excel = 5
    }
}
